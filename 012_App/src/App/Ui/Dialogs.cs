/*
 * Static helpers that show message boxes under one fixed caption; ShowMessageWithOptions appends
 * titleSuffix to that caption and returns the button the user pressed.
 */
using System.Windows.Forms;

namespace App.Ui
{
    public class Dialogs
    {
        public static void ShowMessage(string message) 
        {
            MessageBox.Show(message,"SpeedTrace Pro UI");
        }
        public static DialogResult ShowMessageWithOptions(string message, string titleSuffix, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(message, "SpeedTrace Pro UI"+titleSuffix, buttons, icon);
        }
       
    }
   
}
