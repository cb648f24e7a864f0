/*
 * Holds the data for one highlighted grid cell (position, record and column indices, bit ID,
 * timestamp and event texts) and builds the multi-line tooltip text for it. FormatStringForToolTip
 * puts a UTC time line first. It then passes the event name and the description through
 * DividingOutputString, which appends wrapped lines to a shared list. That list is finally joined
 * with newlines.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Dorrero.InsightII.EventLogControls.Components
{
    public class HighlightedGridCellData
    {
        public Double X { get; set; }
        public Double Y { get; set; }
        public Int32 RecordIndex { get; set; }
        public Int16 BitID { get; set; }
        public DateTime TimeStamp { get; set; }
        public String PID1AndPID3KeysString {get; set;}
        public String PID2AndPID3KeysString {get; set;}
        public Int32 EventLogTableColumnIndex { get; set; }
        public String EventName { get; set; }
        public String EventDescription { get; set; }

        /// <summary>
        /// EventName and EventDescription must be non-null, because Split is called on them
        /// directly. Example: a one-line name and a two-line short description give four lines: the
        /// time line, the name, then each description line.
        /// </summary>
        public string FormatStringForToolTip()
        {
            String[] lineSeparators = { Environment.NewLine };
            String timeStampLinePrefix = "Time: ";
            Int32 timeStampLinePrefixMaxLength;
            Int32 descriptionStringMaxLength = 60; //Arbitrary value
            List<String> outputStringList = new List<String>();

            timeStampLinePrefixMaxLength = timeStampLinePrefix.Length;

            // The timestamp is converted to UTC and shown as day/month/year, with the milliseconds
            // placed after a colon.
            outputStringList.Add(String.Format(timeStampLinePrefix + "{0:dd/MM/yyyy HH:mm:ss:fff}", TimeStamp.ToUniversalTime()));

            // The prefix length is passed as width already used on the first line. A first line
            // therefore passes through whole without the length check only if it fits in 60 minus
            // 6 = 54 characters.
            DividingOutputString(EventName, lineSeparators, new StringBuilder(), timeStampLinePrefixMaxLength, descriptionStringMaxLength, outputStringList);

            DividingOutputString(EventDescription, lineSeparators, new StringBuilder(), timeStampLinePrefixMaxLength, descriptionStringMaxLength, outputStringList);

            StringBuilder finalOutputStringBuilder = new StringBuilder();

            foreach (String line in outputStringList)
            {
                finalOutputStringBuilder.Append(line).Append(Environment.NewLine);
            }
            // Drops the final two characters, the \r\n added after the last line, so the tooltip
            // does not end with an empty line.
            finalOutputStringBuilder.Remove(finalOutputStringBuilder.Length - 2, 2);

            return finalOutputStringBuilder.ToString();
        }




        /// <summary>
        /// Splits the text on newlines and handles each line in one of three ways against the
        /// limit. firstLineMaxLength acts as an offset that is cleared once a line is emitted in
        /// the second branch or the word-wrap branch. Example with offset 6 and limit 60: a
        /// 50-character line is kept whole (56 &lt;= 60). A 58-character line is also kept whole
        /// and clears the offset. A 130-character line is wrapped word by word.
        /// </summary>
        private static void DividingOutputString(String nameOrDescriptionString, String[] lineSeparators, StringBuilder sb, int firstLineMaxLength, int descriptionStringMaxLength, List<string> outputStringList)
        {
            String[] nameOrDescriptionArray = nameOrDescriptionString.Split(lineSeparators, StringSplitOptions.None);

            foreach (String line in nameOrDescriptionArray)
            {
                if ((line.Length + firstLineMaxLength) <= descriptionStringMaxLength)
                {
                    outputStringList.Add(line);
                }
                else
                {
                    if (line.Length <= (descriptionStringMaxLength))
                    {
                        outputStringList.Add(line);
                        firstLineMaxLength = 0;
                    }
                    else
                    {
                        String[] oneWordArray = line.Split(' ');
                        foreach (String oneWord in oneWordArray)
                        {
                            // Each word is followed by a space in sb, so emitted chunks end with a
                            // trailing space. A word that would push the chunk past the limit
                            // flushes the chunk first.
                            if ((sb.Length + firstLineMaxLength + oneWord.Length) > descriptionStringMaxLength)
                            {
                                outputStringList.Add(sb.ToString());
                                sb.Length = 0;
                                firstLineMaxLength = 0;
                                // A single word longer than the limit goes on its own line
                                // unbroken instead of being cut.
                                if ((oneWord.Length) > (descriptionStringMaxLength))
                                {
                                    outputStringList.Add(sb.Append(oneWord).ToString());
                                    sb.Length = 0;
                                }
                                else
                                {
                                    sb.Append(oneWord);
                                    sb.Append(' ');
                                }
                            }
                            else
                            {
                                sb.Append(oneWord);
                                sb.Append(' ');
                            }
                        }
                        // Flushes the rest of this line's words and clears sb, so the next source
                        // line starts fresh.
                        outputStringList.Add(sb.ToString());
                        sb.Length = 0;
                    }
                }
            }
        }
    }
}
