/*
 * One option for a selection list: a numeric value and its display text.
 */
namespace LantaZa.Business.Models
{
    public class SelectListItemDTO
    {
        public long Value { get; set; }

        public string Text { get; set; }
    }
}
