/*
 * Decides whether the program may run by loading the DkBuild key libraries and accepting a stored
 * grant key, or else falling back to trial counts and an activation prompt, then returns that
 * verdict. With no valid key, the remaining trials and days decide which VeldatixActivationCmdDlg
 * is shown. Unless the user declines, a loop keeps prompting for a key until it checks out or a
 * Cancel result ends it.
 */
using System;
using System.Windows.Forms;
using INMotion2009Project;

public class dreamKey
{
    public static Boolean runDreamKey()
    {
        const short timeDays = 29;
        const short timeMins = 31;
        const short trialLeft = 0;
        const short timeLeft = 0;

        short z;
        Boolean ch;
        // pcDaysLeft holds 31 and pcMinsLeft holds 29. Neither is reassigned, so these fixed
        // values are what the trial and time checks below receive.
        short pcDaysLeft = timeMins;
        short pcTrialsLeft = trialLeft;
        short pcMinsLeft = timeDays;
        short pcTimeLeft = timeLeft;
        DialogResult r;
        Boolean dkTry = true;
        string webDK = "www.veldatix.com";
        short webPrompted = -100;
        Boolean DKok = false;

        // r starts as OK so the retry loop cannot end on its first test unless a dialog or prompt
        // has set Cancel.
        r = DialogResult.OK;

        DkBuild d = new DkBuild();

        z = d.loadDreamKey(); //load the dreamKey libraries

        // A positive result means the libraries loaded. Zero or negative goes straight to the DLL
        // error message.
        if (z > 0)
        {
            ch = d.CheckDreamKey(); //check for a valid grant key (if none, returns false)

            if (ch == true)
            {
                DKok = true;
            }
            else
            {
                pcTrialsLeft = d.CheckTrialsLeft(pcDaysLeft); //checks users remaining trials
                pcTimeLeft = d.CheckTimeLeft("d", pcMinsLeft); //checks users time left in days

                // Both trials and days must remain. DKok is set before the dialog, so the software
                // may run whatever the user clicks; only No skips the key prompt.
                if (pcTimeLeft > 0 && pcTrialsLeft > 0)
                {
                    DKok = true;
                    VeldatixActivationCmdDlg sysCmd = new VeldatixActivationCmdDlg(pcTrialsLeft, pcTimeLeft, false);
                    sysCmd.ShowInTaskbar = false;
                    r = sysCmd.ShowDialog();
                        
                    if (r == DialogResult.No)
                    {
                        dkTry = false;
                    }
                }
                else if (pcMinsLeft > 0 && pcDaysLeft > 0)
                {
                    // Reached when trials or days have run out. Both values compared above are the
                    // unchanged locals 29 and 31, so this dialog shows in that case, and only
                    // Cancel keeps DKok false and skips the prompt.
                    VeldatixActivationCmdDlg sysCmd = new VeldatixActivationCmdDlg(pcTrialsLeft, pcTimeLeft, true);
                    sysCmd.ShowInTaskbar = false;
                    r = sysCmd.ShowDialog();

                    if (r == DialogResult.Cancel)
                    {
                        DKok = false;
                        dkTry = false;
                    }
                }

                if (dkTry == true)
                {
                    do
                    {
                        // A positive return means a key was entered and is rechecked, zero means
                        // the user cancelled, and a negative value is an error.
                        webPrompted = d.PromptDreamKey(webDK); //prompts for a new activation key

                        if (webPrompted > 0)
                        {
                            DKok = d.CheckDreamKey();

                            if (DKok)
                            {
                                MessageBox.Show("Congratulations, the activation was successful, you may now use this software whenever you wish.", "Activation Successful", MessageBoxButtons.OK);
                            }
                            else
                            {
                                r = MessageBox.Show("Sorry, The Activation Code was incorrect, click \'Retry\' to try again or \'Cancel\' to abort.", "Activation Failed", MessageBoxButtons.RetryCancel, MessageBoxIcon.Question);
                            }
                        }
                        else if (webPrompted == 0)
                        {
                            // Forcing Cancel ends the loop. During a trial DKok stays true, so the
                            // program still runs.
                            r = DialogResult.Cancel;
                            MessageBox.Show("The software has not been activated. Next time you run this software follow the simple steps to activate it.", "Activation Cancelled", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            r = MessageBox.Show("Sorry, an error occurred while activating your software. Click \'Retry\' to try again, if the problem persists restart your computer. Please notify us of this error, we apologise for any inconvenience.", "Activation Error", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error); 
                        }

                        // In the trial path DKok is already true, so after an error message the
                        // loop breaks on its first pass whichever button was chosen. Otherwise
                        // Retry repeats the prompt.
                        if (DKok){ break; }
                    } while (r != DialogResult.Cancel);
                }
            }
        }
        else
        {
            MessageBox.Show("Sorry, a problem occurred while attempting to activate this software. Please check that the DreamKey slss.dll is provided and is the correct version, we apologise for any inconvenience caused.", "Activation DLL Problem!", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        // Runs on every path, including when loading failed.
        d.unloadDreamKey();
        return DKok;
    }
}
