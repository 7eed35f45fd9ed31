/*
 * Orders strings so that those parsing as int come first, compared by value, with the rest after
 * them in string order: "2" sorts before "10", and "10" before "A".
 */
namespace LantaZa.Business.Utilities
{
    using System.Collections.Generic;

    public class StringAndNumericComparer : IComparer<string>
    {
        public int Compare(string code1, string code2)
        {
            bool xIsNumeric = int.TryParse(code1, out int nx);
            bool yIsNumeric = int.TryParse(code2, out int ny);

            if (xIsNumeric && yIsNumeric)
            {
                return nx.CompareTo(ny);
            }

            if (!xIsNumeric && !yIsNumeric)
            {
                return code1.CompareTo(code2);
            }
            else if (xIsNumeric)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
    }
}
