/*
 * The start: the trial check of EncryptionTest, then the main window.
 */
using System;
using System.Windows.Forms;
using DrawingBoard;

namespace Mappingboard
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            if (TrialOver())
            {
                MessageBox.Show("The trial period has ended.", "Trial", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Application.Run(new MainForm());
        }

        /// <summary>
        /// A copy that is not registered starts its trial on its first run; the trial is over
        /// once no days remain.
        /// </summary>
        internal static bool TrialOver()
        {
            if (EncryptionTest.IsRegistered())
                return false;
            if (EncryptionTest.ReadRegBytes("mb1") == null)
                EncryptionTest.WriteReg();
            return EncryptionTest.DaysRemaining() < 0;
        }
    }
}
