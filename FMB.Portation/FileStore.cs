using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Configurator.Shared.Functional;

namespace FMB.Portation
{
    /// <summary>
    /// Reads and writes the program's files. Failures come back as failed results (or false),
    /// never as exceptions.
    /// The withHeader flag says whether the file starts with a header: for XML the
    /// "&lt;?xml ...?&gt;" declaration (written only when set; reading accepts either), for the
    /// semicolon format the "Version;HwVersion;SpecId" line.
    /// </summary>
    public sealed class FileStore
    {
        private const char ItemSeparator = ';';
        private const char IdSeparator = ':';

        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        private FileStore()
        {
        }

        public static FileStore Instance { get; } = new();

        public Result<T> XmlDeserialize<T>(string path, bool withHeader = false)
        {
            try
            {
                using var stream = File.OpenRead(path);
                return Result.Ok((T)new XmlSerializer(typeof(T)).Deserialize(stream));
            }
            catch (Exception ex)
            {
                return Result.Fail<T>($"Cannot read {path}: {ex.GetBaseException().Message}");
            }
        }

        public Result XmlSerialize<T>(T obj, string path, bool withHeader = false)
        {
            try
            {
                var settings = new XmlWriterSettings { Indent = true, Encoding = Utf8, OmitXmlDeclaration = !withHeader };
                using var writer = XmlWriter.Create(path, settings);
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
                return Result.Ok();
            }
            catch (Exception ex)
            {
                return Result.Fail($"Cannot write {path}: {ex.GetBaseException().Message}");
            }
        }

        /// <summary>
        /// Reads the .cfg format written by SemiColonSeparated. Items may also stand on separate
        /// lines; empty entries are skipped.
        /// </summary>
        public Result<ConfigurationPortation> SemiColonSeparatedDeserialize(string path, bool withHeader)
        {
            string text;
            try
            {
                text = File.ReadAllText(path, Utf8);
            }
            catch (Exception ex)
            {
                return Result.Fail<ConfigurationPortation>($"Cannot read {path}: {ex.Message}");
            }

            var portation = new ConfigurationPortation();
            if (withHeader)
            {
                var lineEnd = text.IndexOf('\n');
                var header = (lineEnd < 0 ? text : text[..lineEnd]).TrimEnd('\r').Split(ItemSeparator);
                if (header.Length != 3 || !int.TryParse(header[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out var specId))
                {
                    return Result.Fail<ConfigurationPortation>($"{path}: the first line is not \"Version;HwVersion;SpecId\"");
                }

                portation.Version = header[0];
                portation.HwVersion = header[1];
                portation.SpecId = specId;
                text = lineEnd < 0 ? string.Empty : text[(lineEnd + 1)..];
            }

            foreach (var entry in text.Split(new[] { ItemSeparator, '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var idEnd = entry.IndexOf(IdSeparator);
                if (idEnd < 0 || !int.TryParse(entry[..idEnd], NumberStyles.Integer, CultureInfo.InvariantCulture, out var id))
                {
                    return Result.Fail<ConfigurationPortation>($"{path}: \"{entry}\" is not \"id:value\"");
                }

                portation.ConfigurationPortationItems.Add(new ConfigurationPortationItem { Id = id, Value = entry[(idEnd + 1)..] });
            }

            return Result.Ok(portation);
        }

        /// <summary>
        /// Writes "Version;HwVersion;SpecId" on the first line (when withHeader) and then
        /// "id:value;id:value;..." on one line. A null text is written empty. A value containing
        /// ';' or a line break cannot be written: the call fails and no file is written.
        /// </summary>
        public Result SemiColonSeparated(ConfigurationPortation portation, string path, bool withHeader)
        {
            var text = new StringBuilder();
            if (withHeader)
            {
                if (!Writable(portation.Version) || !Writable(portation.HwVersion))
                {
                    return Result.Fail($"{path}: the version texts must not contain ';' or a line break");
                }

                text.Append(portation.Version).Append(ItemSeparator)
                    .Append(portation.HwVersion).Append(ItemSeparator)
                    .Append(portation.SpecId.ToString(CultureInfo.InvariantCulture)).AppendLine();
            }

            foreach (var item in portation.ConfigurationPortationItems)
            {
                if (!Writable(item.Value))
                {
                    return Result.Fail($"{path}: the value of parameter {item.Id} contains ';' or a line break");
                }
            }

            text.AppendJoin(ItemSeparator, portation.ConfigurationPortationItems.Select(item =>
                item.Id.ToString(CultureInfo.InvariantCulture) + IdSeparator + item.Value));

            return Save(path, text) ? Result.Ok() : Result.Fail($"Cannot write {path}");
        }

        /// <summary>
        /// Zips every file under outputDirectory (paths relative to it) into zipPath, replacing an
        /// existing zip.
        /// </summary>
        public Result CompressFolder(string zipPath, string outputDirectory)
        {
            try
            {
                File.Delete(zipPath);
                ZipFile.CreateFromDirectory(outputDirectory, zipPath);
                return Result.Ok();
            }
            catch (Exception ex)
            {
                return Result.Fail($"Cannot create {zipPath}: {ex.Message}");
            }
        }

        /// <summary>
        /// Writes the text as UTF-8, replacing the file; false when it cannot be written.
        /// </summary>
        public bool Save(string path, StringBuilder content)
        {
            try
            {
                File.WriteAllText(path, content.ToString(), Utf8);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool Writable(string text) =>
            text == null || text.IndexOfAny(new[] { ItemSeparator, '\r', '\n' }) < 0;
    }
}
