/*
 * Defines callback signatures for progress updates, finished extraction delivering three DataSets,
 * and error messages.
 */
using System.Data;

namespace Dalderen {
    public delegate void ProgressChangedEventHandler(int i);
    public delegate void ExtractionCompleteEventHandler(DataSet info_ds, DataSet spec_ds, DataSet raw_ds);
    public delegate void ErrorHappendEventHandler(string msg);

}
