using System;
using System.Windows.Forms;
using Inventor;
using INMotion2009;

namespace INMotion2009Project
{
    //The simulation and playback deck: simulate the session's model with the CADSM solver, play the frames
    //back by moving the occurrences, and go back to the input configuration.
    public class SimulationAndPlaybackDeckCmdDlg : Form
    {
        private MotionSessionClass m_motionSessionClass;
        private TextBox m_startTextBox;
        private TextBox m_endTextBox;
        private TextBox m_intervalTextBox;
        private TextBox m_toleranceTextBox;
        private TextBox m_speedTextBox;
        private Button m_playButton;
        private TrackBar m_frameTrackBar;
        private Timer m_playbackTimer = new Timer();

        /// <summary>
        /// The text boxes start from the session's settings. Nothing is written back until Simulate
        /// passes validation.
        /// </summary>
        public SimulationAndPlaybackDeckCmdDlg(MotionSessionClass _motionSessionClass)
        {
            m_motionSessionClass = _motionSessionClass;
            SimulationSettingsClass _settings = _motionSessionClass.SimulationSettings;
            TableLayoutPanel _table = CmdDlgLayout.CreateTable(this, "Simulation and Playback");
            m_startTextBox = CmdDlgLayout.AddRow(_table, "Start", "Start time (s)", _settings.TimeStart);
            m_endTextBox = CmdDlgLayout.AddRow(_table, "End", "End time (s)", _settings.TimeEnd);
            m_intervalTextBox = CmdDlgLayout.AddRow(_table, "Interval", "Frame interval (s)", _settings.FrameInterval);
            m_toleranceTextBox = CmdDlgLayout.AddRow(_table, "Tolerance", "Error tolerance", _settings.ErrorTolerance);
            m_speedTextBox = CmdDlgLayout.AddRow(_table, "Speed", "Playback speed", _motionSessionClass.PlaybackSpeed);

            FlowLayoutPanel _buttons = new FlowLayoutPanel();
            _buttons.Controls.Add(CreateButton("Simulate", new EventHandler(m_simulateButton_Click)));
            m_playButton = CreateButton("Play", new EventHandler(m_playButton_Click));
            _buttons.Controls.Add(m_playButton);
            _buttons.Controls.Add(CreateButton("Stop", new EventHandler(m_stopButton_Click)));
            _buttons.Controls.Add(CreateButton("Reset", new EventHandler(m_resetButton_Click)));
            CmdDlgLayout.AddWideRow(_table, _buttons);
            m_frameTrackBar = new TrackBar();
            m_frameTrackBar.Name = "FrameTrackBar";
            m_frameTrackBar.Minimum = 0;
            // With no frames, Count - 1 is -1, so the range is held at 0 to 0.
            m_frameTrackBar.Maximum = Math.Max(0, _motionSessionClass.SimulationFrameClassList.Count - 1);
            m_frameTrackBar.ValueChanged += new EventHandler(m_frameTrackBar_ValueChanged);
            CmdDlgLayout.AddWideRow(_table, m_frameTrackBar);
            m_frameTrackBar.AutoSize = false;
            m_frameTrackBar.Width = 320;

            m_playbackTimer.Tick += new EventHandler(m_playbackTimer_Tick);
            _motionSessionClass.SimulatorDeckIsShown = true;
            // Stops playback so no tick moves occurrences after the deck is gone, and clears the
            // flag set above.
            this.FormClosed += delegate
            {
                m_playbackTimer.Stop();
                m_motionSessionClass.SimulatorDeckIsShown = false;
            };
        }

        private Button CreateButton(string _text, EventHandler _onClick)
        {
            Button _button = new Button();
            _button.Name = _text + "Button";
            _button.Text = _text;
            _button.Click += _onClick;
            return _button;
        }

        private void m_simulateButton_Click(object sender, EventArgs e)
        {
            // Start may be zero. End, interval, tolerance and speed must be positive, and end must
            // come after start.
            if (!InventorButton.ValidateNonNegativeFloatInput(m_startTextBox.Text) || !InventorButton.ValidatePositiveFloatInput(m_endTextBox.Text)
                || !InventorButton.ValidatePositiveFloatInput(m_intervalTextBox.Text) || !InventorButton.ValidatePositiveFloatInput(m_toleranceTextBox.Text)
                || !InventorButton.ValidatePositiveFloatInput(m_speedTextBox.Text) || double.Parse(m_endTextBox.Text) <= double.Parse(m_startTextBox.Text))
            {
                CmdDlgLayout.RefuseInput("Please enter positive numbers, with the end time after the start time.");
                return;
            }
            // Playback is stopped before the frame list is cleared, so no tick reads frames while
            // they are being replaced.
            m_stopButton_Click(sender, e);
            SimulationSettingsClass _settings = m_motionSessionClass.SimulationSettings;
            _settings.TimeStart = double.Parse(m_startTextBox.Text);
            _settings.TimeEnd = double.Parse(m_endTextBox.Text);
            _settings.FrameInterval = double.Parse(m_intervalTextBox.Text);
            _settings.ErrorTolerance = double.Parse(m_toleranceTextBox.Text);
            // Speed is rounded and kept at 1 or more, because playback divides by it: 0.4 becomes
            // 1 and 2.6 becomes 3.
            m_motionSessionClass.PlaybackSpeed = Math.Max(1, (int)Math.Round(double.Parse(m_speedTextBox.Text)));

            try
            {
                // The current configuration is stored before solving, so Reset can return to it.
                m_motionSessionClass.AddCurrentInputAssemblyConfiguration();
                m_motionSessionClass.InitializeCADSMClass();
                // Old frames are cleared before Simulate. If simulation throws, the list holds
                // only the frames added before the throw, or none.
                m_motionSessionClass.ClearSimulationFrameClassList();
                CSMAssembly _assembly = m_motionSessionClass.CADSMAssembly;
                // Simulate returns the frame count, and each frame is then read from the solver in
                // order.
                int _frameCount = _assembly.Simulate();
                for (int i = 0; i < _frameCount; i++)
                {
                    m_motionSessionClass.SimulationFrameClassList.Add(GetSimulationFrame(_assembly, i));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            // Runs whether or not the simulation threw, since the catch does not return.
            m_motionSessionClass.DeSuppressInventorConstraints();
            // The value goes back to frame 0 before the range shrinks, so it never lies above the
            // new Maximum.
            m_frameTrackBar.Value = 0;
            m_frameTrackBar.Maximum = Math.Max(0, m_motionSessionClass.SimulationFrameClassList.Count - 1);
        }

        //The solver's frame: the occurrences' transformations in cm, and the force and torque of each element.
        private SimulationFrameClass GetSimulationFrame(CSMAssembly _assembly, int _frame)
        {
            SimulationFrameClass _simulationFrameClass = new SimulationFrameClass(_assembly.FrameTime(_frame));
            // Each frame holds one transformation per occurrence, in OccurrenceClassList order.
            // DisplayFrame and the plot look a transformation up by the occurrence's position in
            // that list.
            foreach (OccurrenceClass _occurrenceClass in m_motionSessionClass.OccurrenceClassList)
            {
                // Occurrences without a solver part keep their current transformation in every
                // frame.
                Matrix _transformation = _occurrenceClass.Occurrence.Transformation;
                if (_occurrenceClass.CADSMPart != null)
                {
                    // The array is cloned so the scaling leaves the solver's own array alone.
                    // Entries 3, 7 and 11 hold the translation and are multiplied by 100 into cm;
                    // for example 0.05 becomes 5.
                    double[] _mff = (double[])_occurrenceClass.CADSMPart.FrameMFf(_frame).Clone();
                    _mff[3] *= 100.0;
                    _mff[7] *= 100.0;
                    _mff[11] *= 100.0;
                    _transformation.PutMatrixData(ref _mff);
                }
                _simulationFrameClass.OccurrenceTransformationList.Add(_transformation);
            }
            foreach (ConstraintClass _constraintClass in m_motionSessionClass.ConstraintClassList)
            {
                CSMJoint _joint = _constraintClass.CADSMJointObject as CSMJoint;
                if (_joint != null)
                {
                    // The joint's force and torque are recorded for the constraint, and the same
                    // values again for its rotation and translation entries.
                    _simulationFrameClass.SetForceTorque(_constraintClass.GetGraphPlotDetailsClass(), _joint.FrameForcez(_frame), _joint.FrameTorquez(_frame));
                    if (_constraintClass.RotationClass != null)
                    {
                        _simulationFrameClass.SetForceTorque(_constraintClass.RotationClass.GetGraphPlotDetailsClass(), _joint.FrameForcez(_frame), _joint.FrameTorquez(_frame));
                    }
                    if (_constraintClass.TranslationClass != null)
                    {
                        _simulationFrameClass.SetForceTorque(_constraintClass.TranslationClass.GetGraphPlotDetailsClass(), _joint.FrameForcez(_frame), _joint.FrameTorquez(_frame));
                    }
                }
                // Unset properties are null and are skipped, as are properties without a
                // ForceTorqueGeneral.
                DynamicPropertyClass[] _dynPropertyClasses = { _constraintClass.ForcePropertyClass, _constraintClass.TorquePropertyClass,
                    _constraintClass.LinearSpringPropertyClass, _constraintClass.LinearDamperPropertyClass,
                    _constraintClass.RotarySpringPropertyClass, _constraintClass.RotaryDamperPropertyClass };
                foreach (DynamicPropertyClass _dynPropertyClass in _dynPropertyClasses)
                {
                    if (_dynPropertyClass != null && _dynPropertyClass.ForceTorqueGeneral != null)
                    {
                        CSMForceTorqueGeneral _forceTorque = _dynPropertyClass.ForceTorqueGeneral;
                        _simulationFrameClass.SetForceTorque(_dynPropertyClass.GetGraphPlotDetailsClass(), _forceTorque.FrameForcez(_frame), _forceTorque.FrameTorquez(_frame));
                    }
                }
            }
            return _simulationFrameClass;
        }

        private void m_playButton_Click(object sender, EventArgs e)
        {
            // There is nothing to play before a simulation.
            if (m_motionSessionClass.SimulationFrameClassList.Count == 0)
            {
                return;
            }
            // At the last frame, Play restarts from the first frame.
            if (m_frameTrackBar.Value == m_frameTrackBar.Maximum)
            {
                m_frameTrackBar.Value = 0;
            }
            // A run from frame 0 starts fresh traces. Frame 0 is displayed here because setting
            // Value to 0 when it is already 0 raises no ValueChanged.
            if (m_frameTrackBar.Value == 0)
            {
                m_motionSessionClass.DeleteTraceObjects();
                DisplayFrame(0);
            }
            // This is integer division: speed 1 gives 400 ms per frame, speed 4 gives 100 ms, and
            // speed 50 gives 8, which is raised to the 10 ms floor.
            m_playbackTimer.Interval = Math.Max(10, 400 / m_motionSessionClass.PlaybackSpeed);
            // Play stays disabled while the timer runs; Stop enables it again.
            m_playButton.Enabled = false;
            m_playbackTimer.Start();
        }

        private void m_playbackTimer_Tick(object sender, EventArgs e)
        {
            // Each step raises ValueChanged, which displays the frame. At the last frame, playback
            // stops itself.
            if (m_frameTrackBar.Value < m_frameTrackBar.Maximum)
            {
                m_frameTrackBar.Value++;
            }
            else
            {
                m_stopButton_Click(sender, e);
            }
        }

        private void m_stopButton_Click(object sender, EventArgs e)
        {
            m_playbackTimer.Stop();
            m_playButton.Enabled = true;
        }

        private void m_resetButton_Click(object sender, EventArgs e)
        {
            m_stopButton_Click(sender, e);
            // Acts only when an input configuration has been stored, as Simulate does.
            if (m_motionSessionClass.InputAssemblyConfigurationsList.Count > 0)
            {
                m_motionSessionClass.DisplayInputAssemblyConfiguration();
            }
        }

        private void m_frameTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // Both dragging the track bar and timer ticks display frames through this handler.
            DisplayFrame(m_frameTrackBar.Value);
        }

        //Moves the occurrences to the frame and adds the traced markers' positions to their traces.
        private void DisplayFrame(int _frame)
        {
            // Guards the 0 to 0 track bar range when there are no frames.
            if (_frame >= m_motionSessionClass.SimulationFrameClassList.Count)
            {
                return;
            }
            SimulationFrameClass _simulationFrameClass = m_motionSessionClass.SimulationFrameClassList[_frame];
            for (int i = 0; i < m_motionSessionClass.OccurrenceClassList.Count; i++)
            {
                OccurrenceClass _occurrenceClass = m_motionSessionClass.OccurrenceClassList[i];
                // Transformations are found by position, so OccurrenceClassList must be in the
                // same order as when the frames were built.
                _occurrenceClass.Occurrence.SetTransformWithoutConstraints(_simulationFrameClass.OccurrenceTransformationList[i]);
                foreach (MarkerClass _markerClass in _occurrenceClass.MarkerClassList)
                {
                    if (_markerClass.TraceObjectClass != null)
                    {
                        // Read after the occurrence has moved, so the trace point is this frame's
                        // position.
                        Vector _position = _markerClass.GetAssemblyTransformation().Translation;
                        _markerClass.TraceObjectClass.AddPoint(m_motionSessionClass.OTG.CreatePoint(_position.X, _position.Y, _position.Z));
                    }
                }
            }
            // Redraws once, after all occurrences have moved.
            InventorButton.InventorApplication.ActiveView.Update();
        }
    }
}
