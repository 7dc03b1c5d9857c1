/*
 * Reads a configuration dump framed by an opening tag and a closing tag. Its key:value rows are
 * returned only when their count equals the integer after the last colon in the text.
 */
using Configurator.Shared.Functional;
using SerialPortWrapper;
using System;
using System.Collections.Generic;

namespace FMB.Core.Communication.Responses
{
    public static class ReadConfigurationResponse
    {
        public static Maybe<List<ResponseValue>> GetResponseValues(Response responseBase)
        {
            int beginIndex = responseBase.Text.IndexOf('<');
            int finishIndex = responseBase.Text.IndexOf('>');
            // Each check below returns the default result on a malformed frame. The first tag must
            // close and so must the last tag. A count must follow the last colon and end at a
            // carriage return. The last tag must start after the first one ends.
            if (finishIndex <= beginIndex)
            {
                return default(List<ResponseValue>);
            }

            int secondBeginIndex = responseBase.Text.LastIndexOf('<');
            if (responseBase.Text.LastIndexOf('>') <= secondBeginIndex)
            {
                return default(List<ResponseValue>);
            }

            int sizeIndex = responseBase.Text.LastIndexOf(':');
            // When no colon exists, sizeIndex is -1 and there is no row count to read.
            if (sizeIndex < 0)
            {
                return default(List<ResponseValue>);
            }

            int endOfSentenceIndex = responseBase.Text.IndexOf('\r', sizeIndex);
            if (endOfSentenceIndex <= sizeIndex)
            {
                return default(List<ResponseValue>);
            }

            if (secondBeginIndex <= finishIndex)
            {
                return default(List<ResponseValue>);
            }

            if (!int.TryParse(responseBase.Text.Substring(sizeIndex + 1, endOfSentenceIndex - sizeIndex - 1), out int sizeCheck))
            {
                return default(List<ResponseValue>);
            }

            // For example, "<CFG>\r101:5\r102:a:b\r<END>:2\r" gives rows "101:5" and "102:a:b"
            // between the tags and a count of 2. Each value keeps everything after the first
            // colon, so 102 maps to "a:b".
            string[] rows = responseBase.Text.Substring(finishIndex + 1, secondBeginIndex - finishIndex - 1).Split(new[] { "\r" }, StringSplitOptions.RemoveEmptyEntries);
            List<ResponseValue> responseValues = new List<ResponseValue>();
            foreach (string row in rows)
            {
                int index = row.IndexOf(':', 0);
                // Rows with no colon or a leading colon are skipped and not counted, so the count
                // check then fails.
                if (index >= 1)
                {
                    string key = row.Substring(0, index);
                    string value = row.Substring(index + 1);
                    responseValues.Add(new ResponseValue(key, value));
                }
            }

            if (responseValues.Count != sizeCheck)
            {
                return default(List<ResponseValue>);
            }

            return responseValues;
        }
    }
}
