// Stand-in for the portal web service: the statements and notices it serves are small PDFs written here
// (PDF 1.4, Helvetica, one text line after another, 48 lines a page) from what the store holds.
using System.Text;

namespace LantaZa.PortalService;

public static class Pdf
{
    public static byte[] Make(string title, IEnumerable<string> lines)
    {
        var pages = lines.Prepend("").Chunk(48).ToList();
        if (pages.Count == 0) pages.Add(Array.Empty<string>());
        var objects = new List<string>
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((_, i) => $"{4 + 2 * i} 0 R")) + $"] /Count {pages.Count} >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
        };
        for (var i = 0; i < pages.Count; i++)
        {
            var text = new StringBuilder($"BT /F1 15 Tf 50 800 Td ({Escape(i == 0 ? title : title + " (continued)")}) Tj /F1 10 Tf 0 -6 Td");
            foreach (var line in pages[i]) text.Append($" 0 -15 Td ({Escape(line)}) Tj");
            text.Append(" ET");
            objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {5 + 2 * i} 0 R >>");
            objects.Add($"<< /Length {text.Length} >>\nstream\n{text}\nendstream");
        }

        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Count; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets) pdf.Append($"{offset:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    private static string Escape(string text) =>
        new string((text ?? "").Select(ch => ch < 32 || ch > 126 ? '?' : ch).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
}
