/*
 * The other part of ExtractorProxies: the start, the console session, the extraction by file type
 * and the saving of results. Every call goes through a table slot, cast back to the exact pointer
 * type that the slot was filled with.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

namespace EmailExtractor.Extraction
{
    internal partial class ExtractorProxies
    {
        /// <summary>
        /// A plain e-mail address: local part, @, and a domain that ends in a dot and two or more
        /// letters.
        /// </summary>
        private const string EmailPattern = @"[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}";

        /// <summary>
        /// Runs the startup, then the console session in callback slot 0.
        /// </summary>
        public static unsafe void Main(string[] args)
        {
            RunStartup();
            ((delegate*<object, void>)callbackTable[0])(args);
        }

        /// <summary>
        /// Builds every table once per process: startup slots 0 to 6 run the other initializers.
        /// </summary>
        internal static unsafe void RunStartup()
        {
            if (ExtractorState.Initialized)
                return;
            InitializeStartupTable();
            for (int i = 0; i <= 6; i++)
                ((delegate*<void>)startupTable[i])();
            ExtractorState.Initialized = true;
        }

        /// <summary>
        /// Fills sessionTable with the console group, SetTitle in slot 0 to ReadKey in slot 13.
        /// </summary>
        private static unsafe void InitializeSessionTable()
        {
            sessionTable = new nint[14];
            sessionTable[0] = (nint)(delegate*<string, void>)(&SetTitle);
            sessionTable[1] = (nint)(delegate*<string, void>)(&Write);
            sessionTable[2] = (nint)(delegate*<string>)(&ReadLine);
            sessionTable[3] = (nint)(delegate*<string, void>)(&WriteLine);
            sessionTable[4] = (nint)(delegate*<string, List<string>>)(&ExtractFromPath);
            sessionTable[5] = (nint)(delegate*<string, string>)(&GetFileNameWithoutExtension);
            sessionTable[6] = (nint)(delegate*<string, string, string, string>)(&Concat3);
            sessionTable[7] = (nint)(delegate*<List<string>, List<string>.Enumerator>)(&GetListEnumerator);
            sessionTable[8] = (nint)(delegate*<ref List<string>.Enumerator, string>)(&GetCurrent);
            sessionTable[9] = (nint)(delegate*<ref List<string>.Enumerator, bool>)(&MoveNext);
            sessionTable[10] = (nint)(delegate*<ref List<string>.Enumerator, void>)(&DisposeEnumerator);
            sessionTable[11] = (nint)(delegate*<List<string>>)(&GetEmails);
            sessionTable[12] = (nint)(delegate*<List<string>, string, void>)(&SaveList);
            sessionTable[13] = (nint)(delegate*<ConsoleKeyInfo>)(&ReadKey);
        }

        /// <summary>
        /// Fills saveTable with the writer group, CreateWriter in slot 0 to WriteSaveError in
        /// slot 9.
        /// </summary>
        private static unsafe void InitializeSaveTable()
        {
            saveTable = new nint[10];
            saveTable[0] = (nint)(delegate*<string, StreamWriter>)(&CreateWriter);
            saveTable[1] = (nint)(delegate*<List<string>, List<string>.Enumerator>)(&GetWriterEnumerator);
            saveTable[2] = (nint)(delegate*<ref List<string>.Enumerator, string>)(&GetWriterCurrent);
            saveTable[3] = (nint)(delegate*<TextWriter, string, void>)(&WriteLineTo);
            saveTable[4] = (nint)(delegate*<ref List<string>.Enumerator, bool>)(&MoveWriterNext);
            saveTable[5] = (nint)(delegate*<ref List<string>.Enumerator, void>)(&DisposeWriterEnumerator);
            saveTable[6] = (nint)(delegate*<IDisposable, void>)(&DisposeWriter);
            saveTable[7] = (nint)(delegate*<Exception, string>)(&GetSaveErrorMessage);
            saveTable[8] = (nint)(delegate*<string, string, string>)(&ConcatSaveError);
            saveTable[9] = (nint)(delegate*<string, void>)(&WriteSaveError);
        }

        /// <summary>
        /// The console session: asks for a path, prints the addresses found there, saves them to
        /// name_emails.txt in the current folder and waits for a key. b is not read.
        /// </summary>
        private static unsafe void RunSession(object b)
        {
            ((delegate*<string, void>)sessionTable[0])("Email Extractor");
            ((delegate*<string, void>)sessionTable[1])("Enter the file path: ");
            string path = ((delegate*<string>)sessionTable[2])();
            List<string> found = ((delegate*<string, List<string>>)sessionTable[4])(path);
            string name = ((delegate*<string, string>)sessionTable[5])(path);
            string output = ((delegate*<string, string, string, string>)sessionTable[6])(name, "_emails", ".txt");
            resultEnumerator = ((delegate*<List<string>, List<string>.Enumerator>)sessionTable[7])(found);
            while (((delegate*<ref List<string>.Enumerator, bool>)sessionTable[9])(ref resultEnumerator))
                ((delegate*<string, void>)sessionTable[3])(((delegate*<ref List<string>.Enumerator, string>)sessionTable[8])(ref resultEnumerator));
            ((delegate*<ref List<string>.Enumerator, void>)sessionTable[10])(ref resultEnumerator);
            ((delegate*<List<string>, string, void>)sessionTable[12])(((delegate*<List<string>>)sessionTable[11])(), output);
            ((delegate*<string, void>)sessionTable[3])("Press any key to exit.");
            ((delegate*<ConsoleKeyInfo>)sessionTable[13])();
        }

        /// <summary>
        /// Picks the reader by extension, adds what it finds to the shared list and returns that
        /// list; a missing file only writes a message.
        /// </summary>
        private static unsafe List<string> ExtractByExtension(string b)
        {
            if (!((delegate*<string, bool>)fileFilterTable[0])(b))
            {
                ((delegate*<string, void>)fileFilterTable[9])("File not found.");
            }
            else
            {
                string extension = ((delegate*<string, string>)fileFilterTable[2])(((delegate*<string, string>)fileFilterTable[1])(b));
                List<string> found;
                if (((delegate*<string, string, bool>)fileFilterTable[3])(extension, ".txt"))
                    found = ((delegate*<string, string, List<string>>)fileFilterTable[5])(b, EmailPattern);
                else if (((delegate*<string, string, bool>)fileFilterTable[3])(extension, ".csv"))
                    found = ((delegate*<string, string, List<string>>)fileFilterTable[7])(b, EmailPattern);
                else
                    found = ((delegate*<string, List<string>>)fileFilterTable[8])(b);
                ((delegate*<List<string>, IEnumerable<string>, void>)fileFilterTable[6])(((delegate*<List<string>>)fileFilterTable[4])(), found);
            }
            return ((delegate*<List<string>>)fileFilterTable[4])();
        }

        /// <summary>
        /// Adds the value of every match in e to d through the six match slots of table b that
        /// start at slot c: enumerator, current, value, add, next and dispose.
        /// </summary>
        private static unsafe void AddMatches(nint[] b, int c, List<string> d, MatchCollection e)
        {
            System.Collections.IEnumerator matches = ((delegate*<MatchCollection, System.Collections.IEnumerator>)b[c])(e);
            while (((delegate*<System.Collections.IEnumerator, bool>)b[c + 4])(matches))
                ((delegate*<List<string>, string, void>)b[c + 3])(d, ((delegate*<Capture, string>)b[c + 2])((Capture)((delegate*<System.Collections.IEnumerator, object>)b[c + 1])(matches)));
            if (matches is IDisposable disposable)
                ((delegate*<IDisposable, void>)b[c + 5])(disposable);
        }

        /// <summary>
        /// Matches pattern c in each line of file b; a read error is written and the addresses
        /// found so far are returned.
        /// </summary>
        private static unsafe List<string> MatchLines(string b, string c)
        {
            List<string> found = ((delegate*<List<string>>)lineTable[0])();
            try
            {
                StreamReader reader = ((delegate*<string, StreamReader>)lineTable[1])(b);
                string line;
                while ((line = ((delegate*<TextReader, string>)lineTable[9])(reader)) != null)
                    AddMatches(lineTable, 3, found, ((delegate*<string, string, MatchCollection>)lineTable[2])(line, c));
                ((delegate*<IDisposable, void>)lineTable[10])(reader);
            }
            catch (Exception ex)
            {
                ((delegate*<string, void>)lineTable[13])(((delegate*<string, string, string>)lineTable[12])("Error reading file: ", ((delegate*<Exception, string>)lineTable[11])(ex)));
            }
            return found;
        }

        /// <summary>
        /// Matches pattern c in each comma-separated field of file b; a read error is written and
        /// the addresses found so far are returned.
        /// </summary>
        private static unsafe List<string> MatchFields(string b, string c)
        {
            List<string> found = ((delegate*<List<string>>)splitTable[0])();
            try
            {
                StreamReader reader = ((delegate*<string, StreamReader>)splitTable[1])(b);
                string line;
                while ((line = ((delegate*<TextReader, string>)splitTable[10])(reader)) != null)
                    foreach (string field in ((delegate*<string, char[], string[]>)splitTable[2])(line, new[] { ',' }))
                        AddMatches(splitTable, 4, found, ((delegate*<string, string, MatchCollection>)splitTable[3])(field, c));
                ((delegate*<IDisposable, void>)splitTable[11])(reader);
            }
            catch (Exception ex)
            {
                ((delegate*<string, void>)splitTable[14])(((delegate*<string, string, string>)splitTable[13])("Error reading file: ", ((delegate*<Exception, string>)splitTable[12])(ex)));
            }
            return found;
        }

        /// <summary>
        /// Matches the address pattern once over the whole text of file b; nothing is caught.
        /// </summary>
        private static unsafe List<string> MatchWholeText(string b)
        {
            List<string> found = ((delegate*<List<string>>)textTable[0])();
            string text = ((delegate*<string, string>)textTable[1])(b);
            Regex regex = ((delegate*<string, Regex>)textTable[2])(EmailPattern);
            AddMatches(textTable, 4, found, ((delegate*<Regex, string, MatchCollection>)textTable[3])(regex, text));
            return found;
        }

        /// <summary>
        /// Writes each item of b on its own line of file c, created or overwritten; the writer is
        /// disposed even when a write fails, and any error is written.
        /// </summary>
        private static unsafe void WriteLines(List<string> b, string c)
        {
            try
            {
                StreamWriter writer = ((delegate*<string, StreamWriter>)saveTable[0])(c);
                try
                {
                    writerEnumerator = ((delegate*<List<string>, List<string>.Enumerator>)saveTable[1])(b);
                    while (((delegate*<ref List<string>.Enumerator, bool>)saveTable[4])(ref writerEnumerator))
                        ((delegate*<TextWriter, string, void>)saveTable[3])(writer, ((delegate*<ref List<string>.Enumerator, string>)saveTable[2])(ref writerEnumerator));
                    ((delegate*<ref List<string>.Enumerator, void>)saveTable[5])(ref writerEnumerator);
                }
                finally
                {
                    ((delegate*<IDisposable, void>)saveTable[6])(writer);
                }
            }
            catch (Exception ex)
            {
                ((delegate*<string, void>)saveTable[9])(((delegate*<string, string, string>)saveTable[8])("Error saving file: ", ((delegate*<Exception, string>)saveTable[7])(ex)));
            }
        }
    }
}
