/*
 * Tests the static email extractor through its shared state. Each test starts from an empty shared
 * address list and a fresh startup call, writes its input to uniquely named temp files, and checks
 * both the returned lists and the text the extractor writes to the console. Console input and
 * output are swapped for string readers and writers and restored in finally blocks, so later tests
 * see the real console again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EmailExtractor.Extraction;
using Xunit;

namespace EmailExtractor.Tests
{
    /// <summary>
    /// One class, so that no two tests share the console or the Emails list at the same time.
    /// </summary>
    public class ExtractorProxiesTests
    {
        private static readonly string[] Expected = { "alice@example.com", "bob.smith@mail.example.org" };

        /// <summary>
        /// xUnit builds a new instance for every test, so this clearing runs before each one and
        /// found addresses never carry over between tests.
        /// </summary>
        public ExtractorProxiesTests()
        {
            ExtractorProxies.Emails.Clear();
            ExtractorProxies.RunStartup();
        }

        private static string TempFile(string extension, string content)
        {
            // The "N" GUID format gives 32 hex digits with no hyphens, so names don't collide
            // across tests or runs; these temp files are not deleted afterwards.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
            File.WriteAllText(path, content);
            return path;
        }

        private static string CaptureOutput(Action action)
        {
            TextWriter original = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(original);
            }
            // Windows writes "\r\n", so line endings are folded to "\n" to let the same expected
            // strings match on every platform.
            return output.ToString().Replace("\r\n", "\n");
        }

        [Fact]
        public void Session_PrintsAndSavesTheAddressesOfTheTypedFile()
        {
            string path = TempFile(".txt", "Write to alice@example.com\nor bob.smith@mail.example.org today\n");
            // This name has no folder, so the saved file is looked for in the current working
            // directory, not in the temp folder.
            string saved = Path.GetFileNameWithoutExtension(path) + "_emails.txt";
            TextReader input = Console.In;
            Console.SetIn(new StringReader(path + "\n"));
            string output;
            try
            {
                // The test expects Main to end with InvalidOperationException after printing the
                // exit prompt, so the throw is asserted instead of failing the test.
                output = CaptureOutput(() => Assert.Throws<InvalidOperationException>(() => ExtractorProxies.Main(new string[0])));
            }
            finally
            {
                Console.SetIn(input);
            }

            Assert.Equal("Enter the file path: alice@example.com\nbob.smith@mail.example.org\nPress any key to exit.\n", output);
            Assert.Equal(Expected, File.ReadAllLines(saved));
            File.Delete(saved);
        }

        [Theory]
        [InlineData(".txt", "Write to alice@example.com\nor bob.smith@mail.example.org today\n")]
        [InlineData(".csv", "name,mail\nAlice,alice@example.com\nBob,bob.smith@mail.example.org,x\n")]
        [InlineData(".html", "<a href=\"mailto:alice@example.com\">Alice</a><p>bob.smith@mail.example.org</p>")]
        public void ExtractFromPath_FindsTheAddressesOfEachFileTypeInTheSharedList(string extension, string content)
        {
            List<string> found = ExtractorProxies.ExtractFromPath(TempFile(extension, content));

            // Same checks reference identity: the method must return the shared list itself, not a
            // copy.
            Assert.Same(ExtractorProxies.Emails, found);
            Assert.Equal(Expected, found);
        }

        [Fact]
        public void ExtractFromPath_MissingFile_WritesFileNotFound()
        {
            List<string> found = null;
            string output = CaptureOutput(() => found = ExtractorProxies.ExtractFromPath(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt")));

            Assert.Equal("File not found.\n", output);
            Assert.Empty(found);
        }

        [Fact]
        public void LineReaders_WriteReadErrorsAndReturnAnEmptyList()
        {
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            List<string> lines = null, fields = null;

            string output = CaptureOutput(() => lines = ExtractorProxies.ExtractFromLines(missing, "@"));
            output += CaptureOutput(() => fields = ExtractorProxies.ExtractFromFields(missing, "@"));

            // Splitting on a phrase that occurs n times gives n+1 parts, so 2 here means each
            // reader wrote the error exactly once.
            Assert.Equal(2, output.Split("Error reading file: Could not find file").Length - 1);
            Assert.Empty(lines);
            Assert.Empty(fields);
        }

        [Fact]
        public void SaveList_ReplacesTheFileWithOneAddressALine()
        {
            // Four old lines against two new ones shows the file is replaced outright, not
            // appended to or partly overwritten.
            string path = TempFile(".txt", "old1\nold2\nold3\nold4\n");

            ExtractorProxies.SaveList(new List<string>(Expected), path);

            Assert.Equal(Expected, File.ReadAllLines(path));
        }

        [Fact]
        public void SaveList_TargetIsAFolder_WritesTheSaveError()
        {
            // A folder path can't be opened as a file, so SaveList must report the failure on the
            // console rather than throw.
            string folder = Directory.CreateTempSubdirectory().FullName;

            string output = CaptureOutput(() => ExtractorProxies.SaveList(new List<string>(Expected), folder));

            Assert.StartsWith("Error saving file: ", output);
        }
    }
}
