/*
 * Builds a FileInformation from a Unix timestamp and a slash-separated text, filling only the
 * fields that have a matching segment, and formats it back as one labelled line.
 */
using System;

namespace FMB.Core.Factory
{
    public class FileInformation
    {
        public string FileDate { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string Year { get; set; }

        public static FileInformation Parse(int timeStamp, string information)
        {
            // The timestamp is read as seconds since the Unix epoch and shown in the machine's
            // local time zone.
            var fileInformation = new FileInformation
            {
                FileDate = DateTimeOffset.FromUnixTimeSeconds(timeStamp).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss"),
            };

            var parsedInformation = information.Split("/");

            if (parsedInformation.Length > 0)
            {
                fileInformation.Make = parsedInformation[0];
            }

            if (parsedInformation.Length > 1)
            {
                fileInformation.Model = parsedInformation[1];
            }

            if (parsedInformation.Length > 2)
            {
                // Year joins the third and fourth segments as a range: "A/B/2010/2015" gives "2010
                // - 2015", while "A/B/2010" leaves the trailing "2010 - ".
                fileInformation.Year = $"{parsedInformation[2]} - ";
            }

            if (parsedInformation.Length > 3)
            {
                fileInformation.Year += parsedInformation[3];
            }

            return fileInformation;
        }

        public override string ToString()
        {
            return $"{nameof(FileDate)}: {FileDate}, {nameof(Make)}: {Make}, {nameof(Model)}: {Model}, {nameof(Year)}: {Year}";
        }
    }
}
