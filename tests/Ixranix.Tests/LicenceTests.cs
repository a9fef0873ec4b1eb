using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Ixranix.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void WithoutALicenceOpeningAnStdfFileShowsTheRefusal()
        {
            string stdf = Path.Combine(Path.GetTempPath(), "refused-" + Guid.NewGuid().ToString("N") + ".stdf");
            // A file of FAR, MIR and MRR records only.
            new StdfBuilder().Far().Mir("LOT1", "DEV", "JOB", 1000).Mrr(2000).Save(stdf);
            try
            {
                using (var form = new Form1())
                {
                    Priv.Get<OpenFileDialog>(form, "ImportFileDialog").FileName = stdf;

                    // This calls the dialog's FileOk handler directly, as if the user had picked
                    // the file, without showing the dialog.
                    Priv.Call(form, "OnOpenFileDialogFileOk", form, new System.ComponentModel.CancelEventArgs());

                    // DataStore is static on Form1, so its state is shared by every test that
                    // builds a form.
                    Assert.True(Form1.DataStore.ErrorFlag);
                    Assert.NotEqual("", Form1.DataStore.ErrorMsg);
                    Assert.Equal(Form1.DataStore.ErrorMsg, Priv.Get<ToolStripStatusLabel>(form, "statusLabel").Text);
                    // A refused import leaves no lot table behind.
                    Assert.Null(Form1.DataStore.LotInfoTable);
                }
            }
            finally
            {
                File.Delete(stdf);
            }
        }

        [Fact]
        public void FloatingLicenceServerOnThisMachineRefuses()
        {
            using (var server = new Stubs.LicenceServer())
            {
                // The stub server listens on a local port. Datalet takes host and port as strings,
                // and its error state is set once the constructor returns.
                var engine = new Datalet("127.0.0.1", server.Port.ToString());

                Assert.True(engine.ErrorFlag);
                Assert.Contains("127.0.0.1:" + server.Port + " refused the licence: REFUSED", engine.ErrorMsg);
            }
        }
    }
}
