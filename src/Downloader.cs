/*
 * Saves the resource at a URL to a new file under the user's application-data folder and returns
 * that file's path. Download takes the extension from the URL's path, GetResultFilePath builds a
 * name no existing file uses, and WebClient writes the download there.
 */
using System;
using System.IO;
using System.Net;

class Downloader
{

    public Downloader()
    {
    }


    #region Methods (1)

    // Public Methods (1) 

    public string Download(string url) 
    {
        //Do the following to convert a string to URI
        Uri uri = new Uri(url);

        //Get the file extension from uri.LocalPath
        String FileExtension = Path.GetExtension(uri.LocalPath);

        // The extension keeps its leading dot, for example ".csv".
        String SaveLocation = GetResultFilePath(FileExtension);

        using (WebClient MyWebClient = new WebClient())
        {
            MyWebClient.DownloadFile(url, SaveLocation);
        }

        return SaveLocation;
    }

    #endregion Methods

    private string GetResultFilePath(string @extension)
    {
        var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        folderPath += "\\NormeRex";
        if (!Directory.Exists(folderPath)) Directory.CreateDirectory(folderPath);

        var basefilepath = folderPath + "\\NormeRex Result";
        int i = 1;
        var filepath = basefilepath + @extension;

        // Numbering starts at 1: if "NormeRex Result.csv" exists the loop tries "NormeRex Result
        // (1).csv", then "(2)", and so on until a name is free.
        while (File.Exists(filepath))
        {
            filepath = CreateFilePath(@extension, basefilepath, i, filepath);
            i++;
        }
        return filepath;
    }

    private static string CreateFilePath(string @extension, string basefilepath, int i, string filepath)
    {
        filepath = string.Format("{0} ({1}){2}", basefilepath, i, @extension);
        return filepath;
    }
}
