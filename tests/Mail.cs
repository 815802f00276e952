using MimeKit;
using System.IO;
using System.Linq;

namespace Tests
{
    /// <summary>Reads the messages the mail stand-in (stubs/smtp) kept as .eml files.</summary>
    public static class Mail
    {
        public const string Folder = "/tmp/backend-mail";

        /// <summary>The newest message whose text holds the marker, or null.</summary>
        public static MimeMessage Find(string marker)
        {
            if (!Directory.Exists(Folder))
                return null;
            return new DirectoryInfo(Folder).GetFiles("*.eml").OrderByDescending(f => f.Name)
                .Select(f => MimeMessage.Load(f.FullName))
                .FirstOrDefault(m => (m.TextBody ?? m.HtmlBody ?? "").Contains(marker) || (m.Subject ?? "").Contains(marker));
        }
    }
}
