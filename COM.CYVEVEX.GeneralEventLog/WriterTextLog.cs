/*
 * Appends one timestamped line per call to a daily text file under the application's base
 * directory.
 */
using System;
using System.IO;
namespace COM.CYVEVEX.GeneralEventLog {
    public static class WriterTextLog {
        public static void WriteEntry(string FunctionName, string LogMessage) {
            StreamWriter sw = null;
            //采取新的方式为了代码移植方便和解决在com+中路径问题
            string path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            // The yyyyMMdd date gives one file per day, inside the 1log subfolder of
            // ApplicationBase.
            path = path + "1log\\EventLog" + DateTime.Today.ToString("yyyyMMdd") + ".txt";
            
            // There is no catch, so an I/O error such as a missing 1log folder reaches the caller
            // after finally closes any opened writer.
            try {
                if (!File.Exists(path)) {
                    sw = File.CreateText(path);
                }
                else {
                    sw = File.AppendText(path);
                }
                sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "(" + FunctionName + ") :" + LogMessage);
            }
            finally {
                if (sw != null) {
                    sw.Close();
                }
            }
        }
    }
}
