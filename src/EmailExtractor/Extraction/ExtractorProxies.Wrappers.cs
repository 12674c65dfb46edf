/*
 * Wraps console, file, path, list and regex calls as one-line static methods and stores their
 * addresses as unmanaged function pointers in nint arrays, one array per stage: file filtering,
 * line splitting, line matching, whole-text matching, callbacks and startup. Emails is the single
 * shared result list, and GetEmails and GetResultList both return that same instance, so every
 * AddAll or AddRange into it builds on earlier results for the life of the process. Each table
 * stays null until its Initialize method runs, and reading a slot from an uninitialized table
 * throws NullReferenceException. The slots in startupTable run the other initializers, so they
 * must be called before the other tables are read.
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
        /// Shared and mutable, and the program never clears it. List&lt;T&gt; keeps duplicates, so an
        /// address found twice, or in two files, appears twice.
        /// </summary>
        public static List<string> Emails = new List<string>();

        private static nint[] sessionTable;
        /// <summary>
        /// List&lt;string&gt;.Enumerator is a struct, so this field must be passed by ref to
        /// MoveNext and GetCurrent for the field itself to advance.
        /// </summary>
        private static List<string>.Enumerator resultEnumerator;
        private static nint[] saveTable;
        private static nint[] fileFilterTable;
        private static nint[] splitTable;
        private static nint[] lineTable;
        private static nint[] textTable;
        private static nint[] callbackTable;
        private static nint[] startupTable;

        /// <summary>
        /// These console wrappers add no logic; Console.ReadLine returns null when input is
        /// redirected and exhausted.
        /// </summary>
        public static void SetTitle(string b) => Console.Title = b;
        public static void Write(string b) => Console.Write(b);
        public static string ReadLine() => Console.ReadLine();
        public static void WriteLine(string b) => Console.WriteLine(b);

        public static List<string> ExtractFromPath(string b) => ExtractByExtension(b);

        public static string GetFileNameWithoutExtension(string b) => Path.GetFileNameWithoutExtension(b);
        /// <summary>
        /// Null operands become empty under string concatenation, so Concat3("out", null, ".txt")
        /// gives "out.txt".
        /// </summary>
        public static string Concat3(string b, string c, string d) => b + c + d;
        public static List<string>.Enumerator GetListEnumerator(List<string> b) => b.GetEnumerator();
        /// <summary>
        /// The ref matters because the enumerator is a struct: passed by value, MoveNext would
        /// advance a copy, and the caller's Current would stay at its default of null.
        /// </summary>
        public static string GetCurrent(ref List<string>.Enumerator b) => b.Current;
        public static bool MoveNext(ref List<string>.Enumerator b) => b.MoveNext();

        private static List<string>.Enumerator writerEnumerator;
        public static void DisposeEnumerator(ref List<string>.Enumerator b) => b.Dispose();

        /// <summary>
        /// Returns the same object as Emails and GetResultList, not a copy, so a caller that edits
        /// it edits the shared results.
        /// </summary>
        public static List<string> GetEmails() => Emails;
        public static void SaveList(List<string> b, string c) => WriteLines(b, c);
        public static ConsoleKeyInfo ReadKey() => Console.ReadKey();
        /// <summary>
        /// new StreamWriter(path) creates or overwrites the file and writes UTF-8. Lines are
        /// buffered, so the writer must reach DisposeWriter, or the last lines may never reach
        /// disk.
        /// </summary>
        public static StreamWriter CreateWriter(string b) => new StreamWriter(b);
        public static List<string>.Enumerator GetWriterEnumerator(List<string> b) => b.GetEnumerator();
        public static string GetWriterCurrent(ref List<string>.Enumerator b) => b.Current;
        /// <summary>
        /// Takes TextWriter so the StreamWriter from CreateWriter can be passed without a cast.
        /// </summary>
        public static void WriteLineTo(TextWriter b, string c) => b.WriteLine(c);
        public static bool MoveWriterNext(ref List<string>.Enumerator b) => b.MoveNext();
        public static void DisposeWriterEnumerator(ref List<string>.Enumerator b) => b.Dispose();
        public static void DisposeWriter(IDisposable b) => b.Dispose();
        public static string GetSaveErrorMessage(Exception b) => b.Message;
        /// <summary>
        /// Plain b + c, so the caller supplies the prefix and the exception message from
        /// GetSaveErrorMessage goes in c.
        /// </summary>
        public static string ConcatSaveError(string b, string c) => b + c;
        public static void WriteSaveError(string b) => Console.WriteLine(b);

        /// <summary>
        /// File.Exists returns false instead of throwing for a null, empty or malformed path, so it
        /// can run before any other check.
        /// </summary>
        public static bool FileExists(string b) => File.Exists(b);
        /// <summary>
        /// The result keeps the leading dot, for example "notes.TXT" gives ".TXT". It is empty when
        /// there is no extension and null for a null path.
        /// </summary>
        public static string GetExtension(string b) => Path.GetExtension(b);
        /// <summary>
        /// Uses the current culture, so ".TXT" becomes ".txt" and a lowercase comparison with
        /// StringEquals then ignores case. A null input throws.
        /// </summary>
        public static string ToLower(string b) => b.ToLower();
        /// <summary>
        /// Ordinal == comparison, so two nulls compare equal and a null never equals a non-null
        /// string.
        /// </summary>
        public static bool StringEquals(string b, string c) => b == c;
        public static List<string> GetResultList() => Emails;
        public static List<string> ExtractFromLines(string b, string c) => MatchLines(b, c);
        /// <summary>
        /// AddRange appends in enumeration order and throws ArgumentNullException if c is null.
        /// </summary>
        public static void AddAll(List<string> b, IEnumerable<string> c) => b.AddRange(c);
        public static List<string> ExtractFromFields(string b, string c) => MatchFields(b, c);
        public static List<string> ExtractFromText(string b) => MatchWholeText(b);
        public static void WriteFilterMessage(string b) => Console.WriteLine(b);
        /// <summary>
        /// The slot index is the contract: each slot stores an untyped address, and it must be cast
        /// back to exactly the pointer signature used here before it is called.
        /// </summary>
        private static unsafe void InitializeFilterTable()
        {
            // The length is the highest slot plus one, so adding a wrapper means growing the array
            // and appending the new slot.
            fileFilterTable = new nint[10];
            fileFilterTable[0] = (nint)(delegate*<string, bool>)(&FileExists);
            fileFilterTable[1] = (nint)(delegate*<string, string>)(&GetExtension);
            fileFilterTable[2] = (nint)(delegate*<string, string>)(&ToLower);
            fileFilterTable[3] = (nint)(delegate*<string, string, bool>)(&StringEquals);
            fileFilterTable[4] = (nint)(delegate*<List<string>>)(&GetResultList);
            fileFilterTable[5] = (nint)(delegate*<string, string, List<string>>)(&ExtractFromLines);
            fileFilterTable[6] = (nint)(delegate*<List<string>, IEnumerable<string>, void>)(&AddAll);
            fileFilterTable[7] = (nint)(delegate*<string, string, List<string>>)(&ExtractFromFields);
            fileFilterTable[8] = (nint)(delegate*<string, List<string>>)(&ExtractFromText);
            fileFilterTable[9] = (nint)(delegate*<string, void>)(&WriteFilterMessage);
        }

        public static List<string> CreateSplitList() => new List<string>();
        public static StreamReader OpenSplitReader(string b) => new StreamReader(b);
        /// <summary>
        /// String.Split(char[]) keeps empty entries, so "a,,b" split on ',' gives three items: "a",
        /// "" and "b".
        /// </summary>
        public static string[] SplitLine(string b, char[] c) => b.Split(c);
        /// <summary>
        /// The static Regex.Matches caches parsed patterns. An invalid pattern in c throws
        /// ArgumentException, and the matches are found lazily as the collection is walked.
        /// </summary>
        public static MatchCollection MatchSplit(string b, string c) => System.Text.RegularExpressions.Regex.Matches(b, c);
        public static System.Collections.IEnumerator GetSplitMatchEnumerator(MatchCollection b) => b.GetEnumerator();
        /// <summary>
        /// Current is typed object, so the caller must cast it to Capture (Match derives from
        /// Capture) before passing it to GetSplitCaptureValue. Reading Current before the first
        /// MoveNext throws.
        /// </summary>
        public static object GetSplitMatchCurrent(System.Collections.IEnumerator b) => b.Current;
        public static string GetSplitCaptureValue(System.Text.RegularExpressions.Capture b) => b.Value;
        public static void AddSplitResult(List<string> b, string c) => b.Add(c);
        public static bool MoveSplitMatchNext(System.Collections.IEnumerator b) => b.MoveNext();
        public static void DisposeSplitMatchEnumerator(IDisposable b) => b.Dispose();
        /// <summary>
        /// ReadLine returns null at end of stream, which is the only end-of-input signal a read
        /// loop gets here.
        /// </summary>
        public static string ReadSplitLine(TextReader b) => b.ReadLine();
        /// <summary>
        /// Disposing the reader closes the file handle, so later reads of the same StreamReader
        /// fail.
        /// </summary>
        public static void DisposeSplitReader(IDisposable b) => b.Dispose();
        public static string GetSplitErrorMessage(System.Exception b) => b.Message;
        public static string ConcatSplitError(string b, string c) => b + c;
        public static void WriteSplitError(string b) => Console.WriteLine(b);
        /// <summary>
        /// Slot order differs from lineTable: here slot 2 is SplitLine and matching starts at slot
        /// 3, so the two tables cannot share indices.
        /// </summary>
        private static unsafe void InitializeSplitTable()
        {
            // Fifteen slots, numbered 0 through 14.
            splitTable = new nint[15];
            splitTable[0] = (nint)(delegate*<List<string>>)(&CreateSplitList);
            splitTable[1] = (nint)(delegate*<string, StreamReader>)(&OpenSplitReader);
            splitTable[2] = (nint)(delegate*<string, char[], string[]>)(&SplitLine);
            splitTable[3] = (nint)(delegate*<string, string, MatchCollection>)(&MatchSplit);
            splitTable[4] = (nint)(delegate*<MatchCollection, System.Collections.IEnumerator>)(&GetSplitMatchEnumerator);
            splitTable[5] = (nint)(delegate*<System.Collections.IEnumerator, object>)(&GetSplitMatchCurrent);
            splitTable[6] = (nint)(delegate*<System.Text.RegularExpressions.Capture, string>)(&GetSplitCaptureValue);
            splitTable[7] = (nint)(delegate*<List<string>, string, void>)(&AddSplitResult);
            splitTable[8] = (nint)(delegate*<System.Collections.IEnumerator, bool>)(&MoveSplitMatchNext);
            splitTable[9] = (nint)(delegate*<IDisposable, void>)(&DisposeSplitMatchEnumerator);
            splitTable[10] = (nint)(delegate*<TextReader, string>)(&ReadSplitLine);
            splitTable[11] = (nint)(delegate*<IDisposable, void>)(&DisposeSplitReader);
            splitTable[12] = (nint)(delegate*<System.Exception, string>)(&GetSplitErrorMessage);
            splitTable[13] = (nint)(delegate*<string, string, string>)(&ConcatSplitError);
            splitTable[14] = (nint)(delegate*<string, void>)(&WriteSplitError);
        }

        /// <summary>
        /// These wrappers mirror the split group without SplitLine, so each matching slot sits one
        /// index lower than in splitTable. For example, MatchLine is in slot 2 here, while
        /// MatchSplit is in slot 3 there.
        /// </summary>
        public static List<string> CreateLineList() => new List<string>();
        public static StreamReader OpenLineReader(string b) => new StreamReader(b);
        public static MatchCollection MatchLine(string b, string c) => System.Text.RegularExpressions.Regex.Matches(b, c);
        public static System.Collections.IEnumerator GetLineMatchEnumerator(MatchCollection b) => b.GetEnumerator();
        public static object GetLineMatchCurrent(System.Collections.IEnumerator b) => b.Current;
        public static string GetLineCaptureValue(System.Text.RegularExpressions.Capture b) => b.Value;
        public static void AddLineResult(List<string> b, string c) => b.Add(c);
        public static bool MoveLineMatchNext(System.Collections.IEnumerator b) => b.MoveNext();
        public static void DisposeLineMatchEnumerator(IDisposable b) => b.Dispose();
        public static string ReadLineFrom(TextReader b) => b.ReadLine();
        public static void DisposeLineReader(IDisposable b) => b.Dispose();
        public static string GetLineErrorMessage(Exception b) => b.Message;
        public static string ConcatLineError(string b, string c) => b + c;
        public static void WriteLineError(string b) => Console.WriteLine(b);
        /// <summary>
        /// The error-reporting steps use slots 11 to 13 here and 12 to 14 in splitTable.
        /// </summary>
        private static unsafe void InitializeLineTable()
        {
            lineTable = new nint[14];
            lineTable[0] = (nint)(delegate*<List<string>>)(&CreateLineList);
            lineTable[1] = (nint)(delegate*<string, StreamReader>)(&OpenLineReader);
            lineTable[2] = (nint)(delegate*<string, string, MatchCollection>)(&MatchLine);
            lineTable[3] = (nint)(delegate*<MatchCollection, System.Collections.IEnumerator>)(&GetLineMatchEnumerator);
            lineTable[4] = (nint)(delegate*<System.Collections.IEnumerator, object>)(&GetLineMatchCurrent);
            lineTable[5] = (nint)(delegate*<System.Text.RegularExpressions.Capture, string>)(&GetLineCaptureValue);
            lineTable[6] = (nint)(delegate*<List<string>, string, void>)(&AddLineResult);
            lineTable[7] = (nint)(delegate*<System.Collections.IEnumerator, bool>)(&MoveLineMatchNext);
            lineTable[8] = (nint)(delegate*<IDisposable, void>)(&DisposeLineMatchEnumerator);
            lineTable[9] = (nint)(delegate*<TextReader, string>)(&ReadLineFrom);
            lineTable[10] = (nint)(delegate*<IDisposable, void>)(&DisposeLineReader);
            lineTable[11] = (nint)(delegate*<Exception, string>)(&GetLineErrorMessage);
            lineTable[12] = (nint)(delegate*<string, string, string>)(&ConcatLineError);
            lineTable[13] = (nint)(delegate*<string, void>)(&WriteLineError);
        }

        public static List<string> CreateTextList() => new List<string>();
        /// <summary>
        /// Reads the whole file into memory at once, detecting the encoding from a byte-order mark
        /// and otherwise using UTF-8.
        /// </summary>
        public static string ReadAllText(string b) => File.ReadAllText(b);
        /// <summary>
        /// One Regex instance is built from pattern b and reused by MatchText, so the pattern is
        /// parsed once per file rather than once per line.
        /// </summary>
        public static Regex CreateRegex(string b) => new Regex(b);
        public static System.Text.RegularExpressions.MatchCollection MatchText(System.Text.RegularExpressions.Regex b, string c) => b.Matches(c);
        public static System.Collections.IEnumerator GetTextMatchEnumerator(System.Text.RegularExpressions.MatchCollection b) => b.GetEnumerator();
        public static object GetTextMatchCurrent(System.Collections.IEnumerator b) => b.Current;
        public static string GetTextCaptureValue(System.Text.RegularExpressions.Capture b) => b.Value;
        public static void AddTextResult(List<string> b, string c) => b.Add(c);
        public static bool MoveTextMatchNext(System.Collections.IEnumerator b) => b.MoveNext();
        public static void DisposeTextMatchEnumerator(IDisposable b) => b.Dispose();
        /// <summary>
        /// Holds no reader or error-reporting slots: ReadAllText opens and closes the file by
        /// itself, and none of its exceptions are caught in this group.
        /// </summary>
        private static unsafe void InitializeTextTable()
        {
            textTable = new nint[10];
            textTable[0] = (nint)(delegate*<List<string>>)(&CreateTextList);
            textTable[1] = (nint)(delegate*<string, string>)(&ReadAllText);
            textTable[2] = (nint)(delegate*<string, Regex>)(&CreateRegex);
            textTable[3] = (nint)(delegate*<Regex, string, System.Text.RegularExpressions.MatchCollection>)(&MatchText);
            textTable[4] = (nint)(delegate*<System.Text.RegularExpressions.MatchCollection, System.Collections.IEnumerator>)(&GetTextMatchEnumerator);
            textTable[5] = (nint)(delegate*<System.Collections.IEnumerator, object>)(&GetTextMatchCurrent);
            textTable[6] = (nint)(delegate*<System.Text.RegularExpressions.Capture, string>)(&GetTextCaptureValue);
            textTable[7] = (nint)(delegate*<List<string>, string, void>)(&AddTextResult);
            textTable[8] = (nint)(delegate*<System.Collections.IEnumerator, bool>)(&MoveTextMatchNext);
            textTable[9] = (nint)(delegate*<System.IDisposable, void>)(&DisposeTextMatchEnumerator);
        }

        /// <summary>
        /// A single slot whose signature takes one object and returns nothing.
        /// </summary>
        private static unsafe void InitializeCallbackTable()
        {
            callbackTable = new nint[1];
            callbackTable[0] = (nint)(delegate*<object, void>)(&RunSession);
        }

        /// <summary>
        /// These wrappers give every initializer the same parameterless void shape, so each one
        /// fits a delegate*&lt;void&gt; slot in startupTable.
        /// </summary>
        public static void RunInitializeCallbackTable() => InitializeCallbackTable();
        public static void RunInitializeTextTable() => InitializeTextTable();
        public static void RunInitializeLineTable() => InitializeLineTable();
        public static void RunInitializeSplitTable() => InitializeSplitTable();
        public static void RunInitializeFilterTable() => InitializeFilterTable();
        public static void RunInitializeSessionTable() => InitializeSessionTable();
        public static void RunInitializeSaveTable() => InitializeSaveTable();
        /// <summary>
        /// Returns a new list each call, separate from Emails.
        /// </summary>
        public static List<string> CreateEmptyList() => new List<string>();

        /// <summary>
        /// Slots 0 to 6 are all void actions, but slot 7 returns a List&lt;string&gt; and must be
        /// cast to delegate*&lt;List&lt;string&gt;&gt;. Calling it through the void signature is
        /// undefined.
        /// </summary>
        private static unsafe void InitializeStartupTable()
        {
            startupTable = new nint[8];
            startupTable[0] = (nint)(delegate*<void>)(&RunInitializeCallbackTable);
            startupTable[1] = (nint)(delegate*<void>)(&RunInitializeTextTable);
            startupTable[2] = (nint)(delegate*<void>)(&RunInitializeLineTable);
            startupTable[3] = (nint)(delegate*<void>)(&RunInitializeSplitTable);
            startupTable[4] = (nint)(delegate*<void>)(&RunInitializeFilterTable);
            startupTable[5] = (nint)(delegate*<void>)(&RunInitializeSessionTable);
            startupTable[6] = (nint)(delegate*<void>)(&RunInitializeSaveTable);
            startupTable[7] = (nint)(delegate*<List<string>>)(&CreateEmptyList);
        }
    }
}

/// <summary>
/// Holds a single static byte and has no other members.
/// </summary>
internal class Module
{
    /// <summary>
    /// Starts at 0.
    /// </summary>
    public static byte InitializationFlag;
}
