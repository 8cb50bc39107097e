using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Inventor;

namespace INMotion2009Project
{
	/// <summary>
	/// Context menu command that plots the selected marker's X, Y and Z position against time over
	/// the simulated frames.
	/// </summary>
	public class ShowPlotButton: InventorButton
	{
		#region ShowPlotButton Constructors

		/// <summary>
		/// Constructor of ShowPlotButton without icons.
		/// </summary>
		public ShowPlotButton(string displayName, string internalName, CommandTypesEnum commandType,
			string clientId, string description, string tooltip, ButtonDisplayEnum buttonDisplayType)
			: base(displayName, internalName, commandType, clientId, description, tooltip, buttonDisplayType)
		{
		}
		#endregion

		#region ButtonDefinition_OnExecute Event Handler
		/// <summary>
		/// This function is executed when the user clicks on the 
		/// ShowPlotButton button on the context menu
		/// </summary>
		/// <param name="context">NameValueMap object that provides additional context information. 
		/// This argument is Nothing when called from the user interface.</param>
		protected override void ButtonDefinition_OnExecute(NameValueMap context)
		{
			try
			{
				m_motionSessionClass = GetMotionSessionClass();
				MarkerClass markerClass = m_motionSessionClass.GetMarkerClassFromBrowserNodeDefinition(m_motionSessionClass.GetSelectedNodeDefinition());
				// Checked before any arrays are built: with no frames there is nothing to plot, so
				// the user is told to simulate first.
				if (m_motionSessionClass.SimulationFrameClassList.Count == 0)
				{
					MessageBox.Show("There is nothing to plot yet: please simulate first.", "IN-Motion", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}

				//The marker's position in mm at each frame: its transformation f through its occurrence's transformation.
				List<SimulationFrameClass> frames = m_motionSessionClass.SimulationFrameClassList;
				// Position in OccurrenceClassList, which is also the order of each frame's
				// OccurrenceTransformationList. It is only used when the marker has an occurrence,
				// so a -1 from a marker without one is never read.
				int occurrenceIndex = m_motionSessionClass.OccurrenceClassList.FindIndex(delegate(OccurrenceClass _candidate) { return _candidate.Occurrence == markerClass.Occurrence; });
				double[] times = new double[frames.Count];
				double[][] positions = { new double[frames.Count], new double[frames.Count], new double[frames.Count] };
				for (int i = 0; i < frames.Count; i++)
				{
					Matrix position = markerClass.GetAssemblyTransformation(markerClass.IsOccurrenceNil ? null : frames[i].OccurrenceTransformationList[occurrenceIndex]);
					times[i] = frames[i].Time;
					// Inventor lengths are in cm, so times 10 gives mm; for example 2.5 cm becomes
					// 25 mm.
					positions[0][i] = position.Translation.X * 10.0;
					positions[1][i] = position.Translation.Y * 10.0;
					positions[2][i] = position.Translation.Z * 10.0;
				}

				// One plot per marker: an open plot is closed before the new one replaces it in
				// PlotCmdDlg.
				if (markerClass.PlotCmdDlg != null && !markerClass.PlotCmdDlg.IsDisposed)
				{
					markerClass.PlotCmdDlg.Close();
				}
				// Without an occurrence the title is the node label alone.
				string title = (markerClass.IsOccurrenceNil ? "" : markerClass.Occurrence.Name + ": ") + markerClass.BrowserNode.BrowserNodeDefinition.Label;
				markerClass.PlotCmdDlg = new PlotCmdDlg("Plot: " + title, times, new string[] { "X (mm)", "Y (mm)", "Z (mm)" }, positions);
				ShowCommandDialog(markerClass.PlotCmdDlg);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.ToString());
			}
		}
		#endregion
	}
}
