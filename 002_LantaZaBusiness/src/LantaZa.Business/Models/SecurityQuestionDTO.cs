/*
 * Pairs a security question's numeric ID with its text.
 */
namespace LantaZa.Business.Models
{
    public class SecurityQuestionDTO
    {
        public int SecurityQuestionID { get; set; }

        public string Question { get; set; }
    }
}
