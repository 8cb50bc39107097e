using System;
using System.Windows.Forms;

using Inventor;

namespace INMotion2009Project
{
	/// <summary>
	/// Command bar button that opens the simulation and playback deck; a new click replaces the
	/// deck that is open.
	/// </summary>
	public class ShowSimulationAndPlaybackDeckButton: InventorButton
	{
		//The deck that is open: one at a time.
		private SimulationAndPlaybackDeckCmdDlg m_deckCmdDlg;

		#region ShowSimulationAndPlaybackDeckButton Constructors

		/// <summary>
		/// Constructor of ShowSimulationAndPlaybackDeckButton without icons.
		/// </summary>
		public ShowSimulationAndPlaybackDeckButton(string displayName, string internalName, CommandTypesEnum commandType,
			string clientId, string description, string tooltip, ButtonDisplayEnum buttonDisplayType)
			: base(displayName, internalName, commandType, clientId, description, tooltip, buttonDisplayType)
		{
		}
		#endregion

		#region ButtonDefinition_OnExecute Event Handler
		/// <summary>
		/// This function is executed when the user clicks on the 
		/// ShowSimulationAndPlaybackDeckButton button on the command bar
		/// </summary>
		/// <param name="context">NameValueMap object that provides additional context information. 
		/// This argument is Nothing when called from the user interface.</param>
		protected override void ButtonDefinition_OnExecute(NameValueMap context)
		{
			try
			{
				m_motionSessionClass = GetMotionSessionClass();
				// Close must come before the new deck is built. The old deck's FormClosed stops
				// its timer and clears SimulatorDeckIsShown, and the new deck's constructor then
				// sets the flag again.
				if (m_deckCmdDlg != null && !m_deckCmdDlg.IsDisposed)
				{
					m_deckCmdDlg.Close();
				}
				m_deckCmdDlg = new SimulationAndPlaybackDeckCmdDlg(m_motionSessionClass);
				ShowCommandDialog(m_deckCmdDlg);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.ToString());
			}
		}
		#endregion
	}
}
