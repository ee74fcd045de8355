// Stand-in for the Zip/GZip native plugin's lzip class (global namespace), written from the scripts' calls: unzips with System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;

public static class lzip
{
    /// <summary>Unpacks the archive (from a file, or from buffer when given) into outPath; progress[0] counts the files written,
    /// progress2[0] their bytes. Gives 1 on success, -1 when the archive can't be read, -2 when an entry can't be written.</summary>
    public static int decompress_File(string zipArchive, string outPath, int[] progress, byte[] FileBuffer, int[] proc)
    {
        ZipArchive zip;
        try { zip = FileBuffer != null ? new ZipArchive(new MemoryStream(FileBuffer)) : ZipFile.OpenRead(zipArchive); }
        catch (Exception) { return -1; }
        using (zip)
        {
            try
            {
                string root = Path.GetFullPath(outPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(root);
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    string target = Path.GetFullPath(Path.Combine(root, entry.FullName));
                    if (!target.StartsWith(root, StringComparison.Ordinal)) return -2;
                    if (entry.FullName.EndsWith("/")) { Directory.CreateDirectory(target); continue; }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, true);
                    if (progress != null && progress.Length > 0) progress[0]++;
                    if (proc != null && proc.Length > 0) proc[0] += (int)entry.Length;
                }
            }
            catch (Exception) { return -2; }
        }
        return 1;
    }
}
