/*
 * Reads a '¬'-delimited text file whose first line is a header, then steps through the data rows
 * one at a time via NextLine.
 */
using System;
using System.IO;

namespace DrawingBoard
{
    class MailMergeManager
    {
        public string[] line;
        public string[] header;
        string[] lines;
        int lineNumber = 0;
        char delimiter = '¬';

        public MailMergeManager(string fileName)
        {
            lines = File.ReadAllLines(fileName);
            // A file containing only a header line leaves header null.
            if (lines.Length > 1)
            {
                header = lines[0].Split(delimiter);
            }
        }
        public bool NextLine()
        {
            // The pre-increment skips the header. After the last row, line is null and the method
            // returns false.
            if (++lineNumber < lines.Length)
            {
                line = lines[lineNumber].Split(delimiter);
                return true;
            }
            else
            {
                line = null;
                return false;
            }
        }
    }
}
