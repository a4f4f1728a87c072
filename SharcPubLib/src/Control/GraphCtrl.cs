/*
 * Draws a scrolling line of a load value in a black picture box. The host first enables read-back
 * with BackChannelEnabled and then starts the graph with GraphON. While running, a timer raises
 * TimerTickUpdate so the host can store a fresh SampleValue, and that value is then added at the
 * right edge while older points shift left. Changing the Max spin box or SamplingTime rescales the
 * graph and resets its history. Init must run after InitializeComponent because it sizes the point
 * buffer from the picture box and takes that box's Graphics.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SharcPubLib.Control
{
	public class GraphCtrl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.PictureBox pbGraph;
		private System.Windows.Forms.Button btnStartReset;
		private System.Windows.Forms.Label lblMax;
		private System.Windows.Forms.Label lblMin;
		private System.Windows.Forms.Timer tmrUpdateTick;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		public event System.EventHandler SettingsModified;
		public event System.EventHandler TimerTickUpdate;
		private System.Windows.Forms.NumericUpDown nudMax;
		private System.Windows.Forms.NumericUpDown nudMin;


		/// <summary>
		/// Gates everything else: while false, the timer stays stopped and the start/stop button
		/// stays disabled, whatever bGraphOn holds.
		/// </summary>
		private bool bReadBackEnabled;
		private bool bGraphOn;
		private double nValue;
		private int nSamplingTime;
		private System.Drawing.Graphics oGraphics;
		/// <summary>
		/// Holds one y pixel per column of pbGraph, with 0 at the top edge. Its length is fixed in
		/// Init at 185, the box width at that time.
		/// </summary>
		int[]  aGraphData;
		/// <summary>
		/// Pixels per load unit, for example a height of 120 over a range of 20 − 0 gives 6.
		/// </summary>
		double dGraphHorScale;
		

		public bool BackChannelEnabled
		{
			set
			{
				bReadBackEnabled = value;
				EnableDisableReadBack();
			}
		}
		public bool GraphON
		{
			get
			{
				return bGraphOn;
			}
			set
			{
				bGraphOn = value;
				StartStopGraph();
			}
		}
		public int MaxMIPSDisplay
		{
			get
			{
				return (int)this.nudMax.Value;
			}
			set
			{
				nudMax.Value = (decimal)value;
			}
		}
		public int MinMIPSDisplay
		{
			get
			{
				return (int)this.nudMin.Value;
			}
			set
			{
				nudMin.Value = (decimal)value;
			}
		}
		public double SampleValue
		{
			set
			{
				nValue = value;
			}
		}
		public int SamplingTime
		{
			set
			{
				nSamplingTime = value;
				RefreshGraph();
			}
		}

		private double dMaxData
		{
			get
			{
				return (Convert.ToDouble(nudMax.Value));
			}
		}
		private double dMinData
		{
			get
			{
				return (Convert.ToDouble(nudMin.Value));
			}
		}

		public GraphCtrl()
		{
			// Holds milliseconds, but the value reaches the timer only when RefreshGraph runs.
			this.nSamplingTime = 5000;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Init();
		}

		/// <summary>
		/// Only the field is toggled here, not the GraphON property, so the timer and the caption
		/// change only when GraphON is next assigned.
		/// </summary>
		private void StartStopButton_Clicked(object sender, System.EventArgs e)
		{
			this.bGraphOn = (!bGraphOn);
			if(SettingsModified != null)
			{
				// Route pulse to client
				SettingsModified(this, e);
			}
		}

		/// <summary>
		/// The event is raised before drawing so a handler can set SampleValue for this same tick.
		/// Its sender is the timer, not this control.
		/// </summary>
		private void TimerTick_RequestRead(object sender, System.EventArgs e)
		{
			if(TimerTickUpdate != null)
			{
				// Route pulse to client
				TimerTickUpdate(sender, e);
			}
			UpdateGraph(this.nValue);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			if( disposing && oGraphics != null )
			{
				oGraphics.Dispose();
				oGraphics = null;
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pbGraph = new System.Windows.Forms.PictureBox();
			this.btnStartReset = new System.Windows.Forms.Button();
			this.lblMin = new System.Windows.Forms.Label();
			this.lblMax = new System.Windows.Forms.Label();
			this.tmrUpdateTick = new System.Windows.Forms.Timer(this.components);
			this.nudMax = new System.Windows.Forms.NumericUpDown();
			this.nudMin = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.pbGraph)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudMax)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudMin)).BeginInit();
			this.SuspendLayout();
			// 
			// pbGraph
			// 
			this.pbGraph.BackColor = System.Drawing.Color.Black;
			this.pbGraph.Location = new System.Drawing.Point(55, 10);
			this.pbGraph.Name = "pbGraph";
			this.pbGraph.Size = new System.Drawing.Size(185, 120);
			this.pbGraph.TabIndex = 41;
			this.pbGraph.TabStop = false;
			// 
			// btnStartReset
			// 
			this.btnStartReset.Location = new System.Drawing.Point(105, 140);
			this.btnStartReset.Name = "btnStartReset";
			this.btnStartReset.Size = new System.Drawing.Size(82, 23);
			this.btnStartReset.TabIndex = 46;
			this.btnStartReset.Text = "Stopped";
			this.btnStartReset.UseVisualStyleBackColor = true;
			this.btnStartReset.Click += new System.EventHandler(this.StartStopButton_Clicked);
			// 
			// lblMin
			// 
			this.lblMin.AutoSize = true;
			this.lblMin.Location = new System.Drawing.Point(10, 94);
			this.lblMin.Name = "lblMin";
			this.lblMin.Size = new System.Drawing.Size(24, 13);
			this.lblMin.TabIndex = 45;
			this.lblMin.Text = "Min";
			// 
			// lblMax
			// 
			this.lblMax.AutoSize = true;
			this.lblMax.Location = new System.Drawing.Point(10, 33);
			this.lblMax.Name = "lblMax";
			this.lblMax.Size = new System.Drawing.Size(27, 13);
			this.lblMax.TabIndex = 43;
			this.lblMax.Text = "Max";
			// 
			// tmrUpdateTick
			// 
			this.tmrUpdateTick.Tick += new System.EventHandler(this.TimerTick_RequestRead);
			// 
			// nudMax
			// 
			this.nudMax.Increment = new decimal(new int[] {
															  5,
															  0,
															  0,
															  0});
			this.nudMax.Location = new System.Drawing.Point(10, 10);
			this.nudMax.Maximum = new decimal(new int[] {
															450,
															0,
															0,
															0});
			this.nudMax.Name = "nudMax";
			this.nudMax.Size = new System.Drawing.Size(39, 20);
			this.nudMax.TabIndex = 47;
			this.nudMax.Value = new decimal(new int[] {
														  20,
														  0,
														  0,
														  0});
			this.nudMax.ValueChanged += new System.EventHandler(this.MaxMips_ValueChanged);
			this.nudMax.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MinMaxMIPS_KeyPress);
			// 
			// nudMin
			// 
			this.nudMin.Enabled = false;
			this.nudMin.Increment = new decimal(new int[] {
															  5,
															  0,
															  0,
															  0});
			this.nudMin.Location = new System.Drawing.Point(10, 110);
			this.nudMin.Maximum = new decimal(new int[] {
															450,
															0,
															0,
															0});
			this.nudMin.Name = "nudMin";
			this.nudMin.Size = new System.Drawing.Size(38, 20);
			this.nudMin.TabIndex = 48;
			this.nudMin.ValueChanged += new System.EventHandler(this.MinMIPS_ValueChanged);
			this.nudMin.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MinMaxMIPS_KeyPress);
			// 
			// GraphCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.nudMin);
			this.Controls.Add(this.nudMax);
			this.Controls.Add(this.pbGraph);
			this.Controls.Add(this.btnStartReset);
			this.Controls.Add(this.lblMin);
			this.Controls.Add(this.lblMax);
			this.Name = "GraphCtrl";
			this.Size = new System.Drawing.Size(250, 170);
			((System.ComponentModel.ISupportInitialize)(this.pbGraph)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudMax)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudMin)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Any change forces the minimum back to 0, so the displayed range always starts at zero.
		/// </summary>
		private void MinMIPS_ValueChanged(object sender, System.EventArgs e)
		{
			this.nudMin.Value = 0;
		}

		private void MaxMips_ValueChanged(object sender, System.EventArgs e)
		{
			RefreshGraph();

			if(SettingsModified != null)
			{
				// Route pulse to client
				SettingsModified(this, e);
			}
		}

		private void MinMaxMIPS_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{

			// Digits and the four listed character codes pass through. Every other key is marked
			// handled and dropped.
			e.Handled =  !Char.IsDigit(e.KeyChar) && (e.KeyChar != 8) && (e.KeyChar != 3) && (e.KeyChar !=24) && (e.KeyChar!=22);
			// This character is itself marked handled above, and a Tab is sent to move focus on,
			// which commits the typed value.
			if (e.KeyChar == 13)
			{
				SendKeys.Send("{TAB}");
			}
		}

		


		/// <summary>
		/// With read-back on, the graph's state selects either a running timer with the "Started"
		/// caption or a stopped timer with the "Stopped" caption. With read-back off, the timer is
		/// stopped and the caption is left as it is.
		/// </summary>
		private void StartStopGraph()
		{
			if(bReadBackEnabled == true)
			{
				if(bGraphOn == true)
				{
					tmrUpdateTick.Start();
					this.btnStartReset.ForeColor = Color.Green;
					this.btnStartReset.Text = "Started";
				}
				else
				{
					tmrUpdateTick.Stop();
					this.btnStartReset.ForeColor = Color.LightSlateGray;
					this.btnStartReset.Text = "Stopped";
					RefreshGraph();
				}
			}
			else
			{
				tmrUpdateTick.Stop();
				RefreshGraph();
			}


		}
		private void EnableDisableReadBack()
		{
			if(bReadBackEnabled == true)
			{
				this.btnStartReset.Enabled = true;
				this.StartStopGraph();
			}
			else
			{
				this.btnStartReset.Enabled = false;
				// Assigning through the property runs StartStopGraph, which takes its
				// read-back-off branch and stops the timer.
				this.GraphON = false;
			}
		}

		/// <summary>
		/// With max 20, min 0 and height 120, the scale is 6 and every column is reset to 6 × 20 =
		/// 120, the bottom edge. A zero range gives scale 0, so every column becomes 0, the top
		/// edge. This is also the only place the timer interval is applied.
		/// </summary>
		private void RefreshGraph()
		{
			if((this.dMaxData - this.dMinData)==0)
			{
				dGraphHorScale = 0;
			}
			else
			{
				dGraphHorScale = pbGraph.Height/(this.dMaxData - this.dMinData);
			}
			pbGraph.Invalidate();
	
			tmrUpdateTick.Interval = nSamplingTime;
	

			int scaledValue = (int)(dGraphHorScale * (this.dMaxData - this.dMinData));
			for(int i=0; i<aGraphData.Length; i++)
			{
				aGraphData[i] = scaledValue;
			}
		}

		/// <summary>
		/// A load of 0 or less leaves the graph unchanged. Within range, y = scale × (max − min −
		/// load), rounded by Convert.ToInt32, so larger loads plot higher. For example, load 5 with
		/// max 20 and min 0 gives 15 × 6 = 90.
		/// </summary>
		private void UpdateGraph(double load)
		{
			int DisplayValue=0;
			Pen CPULoad = new Pen(System.Drawing.Color.Yellow,1f);
			if(load > 0)
			{	
				if(load > this.dMaxData)
				{
					DisplayValue = 0;
				}
				else
				{
					DisplayValue = System.Convert.ToInt32(this.dMaxData-this.dMinData-load);
				}
				int newScaledValue = (int)(dGraphHorScale * DisplayValue);

				for (int i=(1); i<aGraphData.Length; ++i)
				{
					this.aGraphData[i-1] = aGraphData[i];
				}
				aGraphData[aGraphData.Length-1] = newScaledValue;
				// Drawing goes straight to the box's surface through the Graphics stored in Init,
				// joining each column to the one before it.
				oGraphics.Clear(System.Drawing.Color.Black);
				for (int i=(1); i<aGraphData.Length; ++i)
				{
					oGraphics.DrawLine(CPULoad, i, aGraphData [i], i-1, aGraphData[i-1]);

				}
			}
			CPULoad.Dispose();
		}

		private void Init()
		{

			oGraphics =	pbGraph.CreateGraphics();

			aGraphData = new int[pbGraph.Width];

			pbGraph.Invalidate();
			tmrUpdateTick.Stop();
			btnStartReset.Enabled = false;
			
		}
	}
}
