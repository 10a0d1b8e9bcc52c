using CommunityToolkit.Maui.Storage;
using System.Net.Http;

namespace ZenveRia.Services
{
    /// <summary>
    /// Downloads a PDF from PdfUrl and saves it under LocalFilePath through the file saver.
    /// </summary>
    public class PdfDownloader
    {
        public string PdfUrl { get; set; }
        public string LocalFilePath { get; set; }

        public async Task<FileSaverResult> DownloadPdf(IFileSaver fileSaver)
        {
            using var stream = await OurHTTPClient.HttpClientInstance().GetStreamAsync(PdfUrl);
            return await fileSaver.SaveAsync(LocalFilePath, stream);
        }
    }
}
