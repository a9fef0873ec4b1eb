/*
 * Finds the installed Word version once, at construction, by looking up the "Word.Application" COM
 * registration and reading the Version number from the full name of the assembly that holds the
 * returned type. WordToPDF runs Word through interop, opens the source file with Word's defaults,
 * exports it to PDF at the target path, and always closes the opened document.
 */
using System;
using System.Text.RegularExpressions;
using Word = Microsoft.Office.Interop.Word;

namespace Dalderen
{
    /// <summary>
    /// Microsoft Word to PDF convertor [C#]
    /// </summary>
    public class Word2Pdf
    {
        /// <summary>
        /// Null when the ProgID is not registered; 0 when the assembly name gave no parsable
        /// version.
        /// </summary>
        public int? WordVersion { get; set; }

        public Word2Pdf()
        {
            WordVersion = GetWordVersion();
        }

        #region "Private Methods"
        private int ParseWordVersion(string fullName)
        {
            int value = 0;

            string resultStr = "", pattern = @".Version=(\d+).";

            Match matchResult = Regex.Match(fullName, pattern);
            bool proceed = true;
            if (matchResult.Success)
            {
                // Groups[0] is the whole match, so the flag skips it and the loop takes the first
                // capture group.
                foreach (Group objMatch in matchResult.Groups)
                {
                    if (proceed == true)
                    {
                        proceed = false;
                    }
                    else
                    {
                        resultStr = objMatch.Value;
                        break;
                    }
                }
            }
            try
            {
                // With no match, resultStr stays empty, int.Parse throws, the empty catch swallows
                // it, and 0 is returned.
                value = int.Parse(resultStr);
            }
            catch (Exception)
            {
            }
            return value;
        }

        /// <summary>
        /// Get Installed Word version on client machine.
        /// </summary>
        /// <returns>Version of Word available.</returns>
        private int? GetWordVersion()
        {
            int? returnValue = null;

            // Returns null instead of throwing when the ProgID is not registered, which leaves the
            // version null.
            Type type = Type.GetTypeFromProgID("Word.Application");
            if (type != null)
            {
                returnValue = ParseWordVersion(type.Assembly.FullName);
            }
            return returnValue;
        }
        #endregion "Private Methods"
        #region "Public Methods"

        /// <summary>
        /// Convert word file to PDF
        /// </summary>
        /// <param name="sourcePath">Source Path</param>
        /// <param name="targetPath">Target Path</param>
        /// <returns>True / False</returns>
        public bool WordToPDF(string sourcePath, string targetPath)
        {
            bool isSuccess = false;
            Word.Application wordApplication = new Word.Application();

            Word.Document wordDocument = null;
            try
            {
                wordApplication.Visible = false;
                Word.Documents wordDocuments = wordApplication.Documents;

                object inputFile1 = sourcePath;
                // Type.Missing makes Word use its default for each optional COM argument; the
                // interop signature requires them to be passed by ref.
                object file_format = Type.Missing;
                object missing = Type.Missing;
                object passwordTemp = Type.Missing;
                object writePasswordTemp = Type.Missing;
                object confirmConversion = Type.Missing;
                object revert = Type.Missing;
                object vis = Type.Missing;
                object openAndRepair = Type.Missing;
                object addtorecentfile = Type.Missing;
                object passwordDocument = Type.Missing;

                wordDocument = wordDocuments.Open(
                    ref inputFile1, ref confirmConversion,
                    ref missing, ref addtorecentfile, ref passwordDocument,
                    ref passwordTemp, ref revert, ref missing,
                    ref writePasswordTemp, ref file_format, ref missing,
                    ref vis, ref openAndRepair, ref missing,
                    ref missing, ref missing);

                Word.Document exportDoc = wordDocument;
                // Exports without opening the PDF afterwards, optimized for print, with tags and
                // bitmapped missing fonts but no bookmarks; the 1,1 page bounds apply only to a
                // from-to range, so the whole document is exported.
                exportDoc.ExportAsFixedFormat(
                    targetPath, Word.WdExportFormat.wdExportFormatPDF,
                    false, Word.WdExportOptimizeFor.wdExportOptimizeForPrint,
                    Word.WdExportRange.wdExportAllDocument, 1, 1,
                    Word.WdExportItem.wdExportDocumentContent, false,
                    true, Word.WdExportCreateBookmarks.wdExportCreateNoBookmarks,
                    true, true, false, ref missing);

                isSuccess = true;
            }
            catch (Exception ex)
            {
                // The exception is rethrown, so the caller gets either true or an exception, never
                // false.
                isSuccess = false;
                throw ex;
            }
            finally
            {
                object saveChanges = Type.Missing;
                object originalFormat = Type.Missing;
                object routeDocument = Type.Missing;

                // wordDocument is still null if Open failed, so Close runs only on a document that
                // was actually opened.
                if (wordDocument != null)
                {
                    wordDocument.Close(ref saveChanges
                        , ref originalFormat
                        , ref routeDocument);
                }
            }

            return isSuccess;
        }

        #endregion "Public Methods"
    }
}
