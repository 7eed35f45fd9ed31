/*
 * Holds two security questions as text and the answer given to each.
 */
namespace LantaZa.Business.Models
{
    public class SecurityQuestionAnswerDTO
    {
        public string Question1 { get; set; }
        public string Question2 { get; set; }
        public string Answer1 { get; set; }
        public string Answer2 { get; set; }
    }
}
