/*
 * Shows a line plot of one or more value series against a shared time array and paints it in
 * OnPaint each time the form redraws. The arrays are kept as given, with m_values[s][i] belonging
 * to m_times[i]. All series share one y-range, found from their combined minimum and maximum. The
 * plot labels the ends of both axes and draws each series in a repeating colour with its name
 * below the plot.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace INMotion2009Project
{
    //A plot of values against time, one line each, drawn with GDI+.
    public class PlotCmdDlg : Form
    {
        private double[] m_times;
        private string[] m_seriesNames;
        private double[][] m_values;
        /// <summary>
        /// A fourth series reuses red, since s % 3 is 0 for s = 3.
        /// </summary>
        private static readonly Color[] m_colors = { Color.Red, Color.Green, Color.Blue };

        public PlotCmdDlg(string _title, double[] _times, string[] _seriesNames, double[][] _values)
        {
            m_times = _times;
            m_seriesNames = _seriesNames;
            m_values = _values;
            this.Text = _title;
            this.ClientSize = new Size(520, 360);
            this.StartPosition = FormStartPosition.CenterParent;
            // Together these avoid flicker and repaint the whole plot when the form is resized.
            this.DoubleBuffered = true;
            this.ResizeRedraw = true;
        }

        public double[] Times { get { return m_times; } }
        public string[] SeriesNames { get { return m_seriesNames; } }
        public double[][] Values { get { return m_values; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics _graphics = e.Graphics;
            _graphics.Clear(Color.White);
            // The margins are 70 px on the left, 20 px on the top, 20 px on the right and 50 px on
            // the bottom. For example, the initial 520 x 360 client area gives a 430 x 290 plot.
            Rectangle _area = new Rectangle(70, 20, ClientSize.Width - 90, ClientSize.Height - 70);
            if (m_times.Length == 0 || _area.Width <= 0 || _area.Height <= 0)
            {
                return;
            }

            // The first and last times are taken as the ends of the time axis.
            double _minTime = m_times[0], _maxTime = m_times[m_times.Length - 1];
            double _min = double.MaxValue, _max = double.MinValue;
            foreach (double[] _series in m_values)
            {
                foreach (double _value in _series)
                {
                    _min = Math.Min(_min, _value);
                    _max = Math.Max(_max, _value);
                }
            }
            // A flat range is widened so the scaling below never divides by zero. A constant 5 is
            // plotted from 4 to 6, at mid-height.
            if (_max - _min < 1e-12)
            {
                _min -= 1.0;
                _max += 1.0;
            }
            // A single time, or all times equal, gives a one-second axis for the same reason.
            if (_maxTime - _minTime < 1e-12)
            {
                _maxTime = _minTime + 1.0;
            }

            _graphics.DrawRectangle(Pens.Black, _area);
            _graphics.DrawString(Math.Round(_max, 6).ToString("G4"), Font, Brushes.Black, 2, _area.Top - 6);
            _graphics.DrawString(Math.Round(_min, 6).ToString("G4"), Font, Brushes.Black, 2, _area.Bottom - 6);
            _graphics.DrawString(_minTime.ToString("G4"), Font, Brushes.Black, _area.Left - 6, _area.Bottom + 4);
            _graphics.DrawString(_maxTime.ToString("G4") + " s", Font, Brushes.Black, _area.Right - 30, _area.Bottom + 4);

            for (int s = 0; s < m_values.Length; s++)
            {
                using (Pen _pen = new Pen(m_colors[s % m_colors.Length], 2))
                {
                    PointF[] _points = new PointF[m_times.Length];
                    for (int i = 0; i < m_times.Length; i++)
                    {
                        // A time halfway between _minTime and _maxTime maps to _area.Left +
                        // _area.Width / 2.
                        float _x = _area.Left + (float)((m_times[i] - _minTime) / (_maxTime - _minTime) * _area.Width);
                        // The value is subtracted from the bottom edge because screen y grows
                        // downward, so _max lands on the top edge.
                        float _y = _area.Bottom - (float)((m_values[s][i] - _min) / (_max - _min) * _area.Height);
                        _points[i] = new PointF(_x, _y);
                    }
                    // DrawLines needs at least two points, so a single sample draws no line but
                    // its name is still shown.
                    if (_points.Length > 1)
                    {
                        _graphics.DrawLines(_pen, _points);
                    }
                    using (Brush _brush = _pen.Brush)
                    {
                        // Each series name is placed 150 px to the right of the previous one, in
                        // the series colour.
                        _graphics.DrawString(m_seriesNames[s], Font, _brush, _area.Left + 10 + 150 * s, _area.Bottom + 22);
                    }
                }
            }
        }
    }
}
