/*
 * Pairs a state's numeric ID with its name.
 */
namespace LantaZa.Business.Models
{
    public class StateDTO
    {
        public int StateID { get; set; }

        public string Name { get; set; }
    }
}
