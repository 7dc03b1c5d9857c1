using System.Text;

namespace FMB.Core.Helpers.Writers;

/// <summary>
/// Collects text and writes it to one file on Save, creating the file's folder if needed.
/// </summary>
public class TextFileWriter
{
    private readonly string _path;
    private readonly StringBuilder _text = new();

    public TextFileWriter(string path)
    {
        _path = path;
    }

    public void Write(string text) => _text.Append(text);

    public void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path))!);
        File.WriteAllText(_path, _text.ToString());
    }
}
