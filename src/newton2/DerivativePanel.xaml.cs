/*
 * Shows sampled curves for the selected element of the shared element list in a separate
 * glass-framed window, as three side-by-side panels: the previous neighbour, the selection, and
 * the next neighbour. RenderSelection drives each redraw. PrepPanel picks the neighbours and fills
 * three SolverState objects through the CurveSampler, then MakePath turns each enabled curve into
 * a Path placed at a fixed child slot of its panel grid. The check boxes and radio buttons set the
 * show flags and the phase, which every fill method reads, and then redraw the last selection
 * stored in fromDisplacement and toDisplacement. Each panel continues from the last position
 * sample of the panel before it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.InteropServices;  //for DllImport attribute

namespace newton2
	{
	public sealed partial class DerivativePanel : Window
		{
		/// <summary>
		/// P/Invoke declaration for the Desktop Window Manager call that extends the window frame
		/// into the client area by the given margins.
		/// </summary>
		[DllImport("DwmApi.dll")]
		public static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref Margins pMarInset);

		/// <summary>
		/// With PreserveSig false, a failing HRESULT is raised as an exception and the bool is the
		/// call's out value.
		/// </summary>
		[DllImport("DwmApi.dll", PreserveSig = false)]
		public static extern bool DwmIsCompositionEnabled();

		/// <summary>
		/// Windows message sent when desktop composition is turned on or off; WndProc watches for
		/// it.
		/// </summary>
		const int WM_DWMCOMPOSITIONCHANGED = 0x031E;

		Window1 owner;						//parent window that owns this window
		double graphWidth;				//actual width of the graph
		double graphHeight;				//actual height of the graph
		/// <summary>
		/// Multiplied by an element's or keyframe's duration to get its sample count, so a duration
		/// of 1.5 gives (int)45 samples.
		/// </summary>
		double pixelsPerPoint = 30.0;	//number of graph samples per unit of time
		/// <summary>
		/// Stays -1 until the owner first calls RenderSelection; the handlers below treat -1 as
		/// nothing selected and skip drawing.
		/// </summary>
		int fromDisplacement = -1;		//selected element
		/// <summary>
		/// For a multi-zone element this is the keyframe index within the track chosen by phase.
		/// </summary>
		int	toDisplacement = -1;		//selected segment of the element
		bool showPositions;				//show position curves
		bool showVelocities;			//show first derivative curves
		bool showForces;				//show second derivative curves
		internal List<Component> elements;	//reference to the public element list
		/// <summary>
		/// Chooses which track or zone part every fill method reads, so it must be set before
		/// RenderSelection runs.
		/// </summary>
		internal CurveKind phase;		//curve set that is shown
		CurveSampler coordCalc = new CurveSampler();	//calculates the graph values

		/// <summary>
		/// Fill alpha is 128 for positions and 64 for both derivatives, while every stroke uses
		/// alpha 200.
		/// </summary>
		SolidColorBrush graphBrush = new SolidColorBrush(Color.FromArgb(128, 96, 96, 255));	//positions
		SolidColorBrush strokeBrush = new SolidColorBrush(Color.FromArgb(200, 96, 96, 255));

		SolidColorBrush graphBrushA = new SolidColorBrush(Color.FromArgb(64, 255, 96, 96));		//first derivative
		SolidColorBrush strokeBrushA = new SolidColorBrush(Color.FromArgb(200, 255, 96, 96));

		SolidColorBrush graphBrushV = new SolidColorBrush(Color.FromArgb(64, 96, 255, 96));		//second derivative
		SolidColorBrush strokeBrushV = new SolidColorBrush(Color.FromArgb(200, 48, 192, 48));

		public DerivativePanel( 
						Window1 owner, ref List<Component> newLights, int startTime, int endTime)
			{
			InitializeComponent();
			// Keeps a reference to the caller's list rather than a copy, so the next render sees
			// later changes to that list.
			this.owner = owner;
			elements = newLights;
			}

		void win_Loaded( object sender, RoutedEventArgs e )
			{
			phase			= CurveKind.First;

			// The declared size of chartGrid is the drawing area; RenderSelection splits
			// graphWidth among the three panels.
			graphWidth		= chartGrid.Width;
			graphHeight		= chartGrid.Height;

			// RenderSelection and showOriginal replace children at indexes 1, 2 and 3 in place by
			// RemoveAt then Insert. A child must therefore exist at each of those indexes before
			// they run.
			phaseGridOne.Children.Add( new Control() );
			phaseGridOne.Children.Add( new Control() );
			phaseGridOne.Children.Add( new Control() );

			phaseGridTwo.Children.Add( new Control() );
			phaseGridTwo.Children.Add( new Control() );
			phaseGridTwo.Children.Add( new Control() );

			phaseGridThree.Children.Add( new Control() );
			phaseGridThree.Children.Add( new Control() );
			phaseGridThree.Children.Add( new Control() );

			// Checking these raises their Checked handlers, which read the check boxes and the
			// phase, so the phase is set before them. Loaded is raised after Show has returned, so
			// the owner's first RenderSelection has already set fromDisplacement: the handlers
			// draw at once and need the placeholders above.
			layerOneCheck.IsChecked		= true;
			phaseZeroRadio.IsChecked	= true;

			this.Owner = owner;
			}

		/// <summary>
		/// Reapplies the glass frame whenever composition changes, marks that message handled, and
		/// returns zero for every message.
		/// </summary>
		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam,
				IntPtr lParam, ref bool handled)
			{
			if( msg == WM_DWMCOMPOSITIONCHANGED )
				{
				GlassHelper.ApplyGlassEffect(this);
				handled = true;
				}
			return IntPtr.Zero;
			}

		/// <summary>
		/// Builds a filled Path for one sampled curve in a w by h box with zero on the line y =
		/// h/2. A value v maps to y = h*0.5*(1 - v/maxY), so maxY lands at the top and -maxY at the
		/// bottom; with h = 200 and maxY = 10, v = 5 gives y = 50. The array is overwritten in
		/// place from index 1 with pixel y values, so it must not be scaled twice.
		/// </summary>
		Path MakePath(	
						ref double[] displacements,
						ref SolidColorBrush fillBrushes,
						ref SolidColorBrush strokeBrushes,
						double w, double h, double maxY )
			{
			int count = displacements.Length;
			// A zero scale would divide by zero. With 1 instead, an all-zero curve draws on the
			// centre line.
			if( maxY == 0.0 ) maxY = 1.0;

			// Create a Path to draw geometry with.
			Path myPath = new Path();

			// Specify the shape of the Path using a Geometry.
			myPath.Stroke = strokeBrushes;
			myPath.StrokeThickness = 2.0;
			myPath.Fill = fillBrushes;
			PathGeometry myPathGeometry = new PathGeometry();

			PathFigure myPathFigure1 = new PathFigure();

			PathSegmentCollection segCollection = new PathSegmentCollection();
			PathFigureCollection myPathFigureCollection1 = new PathFigureCollection();
			// Although the figure is open, Fill still paints the area between the curve and the
			// line joining its end points. Both end points lie on the centre line, so the fill
			// covers the region between the curve and zero.
			myPathFigure1.IsClosed = false;

				// Set the start point.
			myPathFigure1.StartPoint = new System.Windows.Point( 0, h*0.5 );

				//create the first segment:
			double rounded0 = h * 0.5 * (1.0 - displacements[0]/maxY);
			// This segment and the closing one at (w, h/2) are not stroked, so only the curve is
			// outlined while the fill still reaches the centre line.
			segCollection.Add( new LineSegment( 
						new System.Windows.Point( 0.0, rounded0 ), false ) );

			// Samples are spread evenly from x = 0 to x = w. With count = 1 the loop does not run,
			// so count - 1 never divides by zero.
			for( int i=1; i<count; i++ )
				{
				displacements[i] = h * 0.5 * (1.0 - displacements[i]/maxY);

				LineSegment lineSegment = new System.Windows.Media.LineSegment();
				lineSegment.Point = 
						new System.Windows.Point( i * w/(count-1), displacements[i] );

				segCollection.Add( lineSegment );
				}

			//finalize with the last segment:
			segCollection.Add( new LineSegment(
				new System.Windows.Point( w, h*0.5 ), false ) );

			myPathFigure1.Segments = segCollection;
			myPathFigureCollection1.Add( myPathFigure1 );

			myPathGeometry.Figures = myPathFigureCollection1;

			myPath.Data = myPathGeometry;

			return myPath;
			}

		/// <summary>
		/// Redraws all three panels for element from, and for keyframe to of a multi-zone element.
		/// Each enabled curve kind gets one scale shared by the three panels so they line up. A
		/// panel with no samples is not redrawn and keeps its earlier slot contents.
		/// </summary>
		internal void RenderSelection( int from, int to )
			{
			fromDisplacement = from;
			toDisplacement = to;

			//figure out the WIDTH of each of the three sub graphs:
			SolverState stateA = new SolverState();
			SolverState stateB = new SolverState();
			SolverState stateC = new SolverState();

			// Fresh states are used on every call because MakePath writes pixel values into their
			// arrays. PrepPanel also finishes before any MakePath call, so the continuation values
			// it reads are raw samples.
			PrepPanel( ref elements, from, to, ref stateA, ref stateB, ref stateC );

			// The star column widths use the same counts, so each path width SampleCount*xWscale
			// matches its column. For example, counts 30, 60, 30 over 600 pixels give 5 pixels per
			// sample and widths 150, 300, 150. When all counts are zero the ratio is not finite,
			// but every draw below is then skipped.
			double xWscale = graphWidth / (stateA.SampleCount + stateB.SampleCount + stateC.SampleCount);

			columnOne.Width = new GridLength( stateA.SampleCount, GridUnitType.Star );
			columnTwo.Width = new GridLength( stateB.SampleCount, GridUnitType.Star );
			columnThree.Width = new GridLength( stateC.SampleCount, GridUnitType.Star );

			//do curves:
			double maxY;
			if(	showPositions	)
				{
				// The position scale comes from each panel's start value Time and from Time +
				// TimeStep, not from the samples.
				maxY = MaxMagnitude( stateA.Time, stateB.Time, stateC.Time,
										stateA.TimeStep, stateB.TimeStep, stateC.TimeStep );

				// A peak of 10 becomes maxY 11, so the peak is drawn h*0.5*(1 - 10/11), about 4.5%
				// of h, below the top.
				maxY *= 1.1; //inset 5%, above and below

				if( stateA.SampleCount > 0 )
					{
					// Slot 1 holds the position path; the old child is removed first so the slot
					// index stays fixed.
					phaseGridOne.Children.RemoveAt( 1 );
					phaseGridOne.Children.Insert
						( 1, MakePath( ref stateA.Positions, ref graphBrush, ref strokeBrush, 
												stateA.SampleCount*xWscale, graphHeight, maxY ) );
					}

				if( stateB.SampleCount > 0 )
					{
					phaseGridTwo.Children.RemoveAt( 1 );
					phaseGridTwo.Children.Insert
						( 1, MakePath( ref stateB.Positions, ref graphBrush, ref strokeBrush, 
												stateB.SampleCount*xWscale, graphHeight, maxY ) );
					}

				if( stateC.SampleCount > 0 )
					{
					phaseGridThree.Children.RemoveAt( 1 );
					phaseGridThree.Children.Insert
						( 1, MakePath( ref stateC.Positions, ref graphBrush, ref strokeBrush, 
												stateC.SampleCount*xWscale, graphHeight, maxY ) );
					}
				}

				//first derivatives:
			if(	showVelocities	)
				{
				// The derivative scale is the largest absolute sample over all three panels, so a
				// steep neighbour flattens the selected curve.
				maxY = MaxMagnitude( ref stateA.Velocities );
				double maxB = MaxMagnitude( ref stateB.Velocities );
				maxY = maxB > maxY ? maxB : maxY;
				double maxC = MaxMagnitude( ref stateC.Velocities );
				maxY = maxC > maxY ? maxC : maxY;

				maxY *= 1.1; //inset 5%, above and below

				if( stateA.SampleCount > 0 )
					{
					phaseGridOne.Children.RemoveAt( 2 );
					phaseGridOne.Children.Insert
						( 2, MakePath( ref stateA.Velocities, ref graphBrushA, ref strokeBrushA, 
												stateA.SampleCount*xWscale, graphHeight, maxY ) );
					}

				if( stateB.SampleCount > 0 )
					{
					phaseGridTwo.Children.RemoveAt( 2 );
					phaseGridTwo.Children.Insert
						( 2, MakePath( ref stateB.Velocities, ref graphBrushA, ref strokeBrushA, 
												stateB.SampleCount*xWscale, graphHeight, maxY ) );
					}

				if( stateC.SampleCount > 0 )
					{
					phaseGridThree.Children.RemoveAt( 2 );
					phaseGridThree.Children.Insert
						( 2, MakePath( ref stateC.Velocities, ref graphBrushA, ref strokeBrushA, 
												stateC.SampleCount*xWscale, graphHeight, maxY ) );
					}
				}

			//second derivatives:
			if(	showForces	)
				{
				// Uses the same shared scaling as the first derivatives, drawn into slot 3.
				maxY = MaxMagnitude( ref stateA.Forces );
				double maxB = MaxMagnitude( ref stateB.Forces );
				maxY = maxB > maxY ? maxB : maxY;
				double maxC = MaxMagnitude( ref stateC.Forces );
				maxY = maxC > maxY ? maxC : maxY;

				maxY *= 1.1; //inset 5%, above and below

				if( stateA.SampleCount > 0 )
					{
					phaseGridOne.Children.RemoveAt( 3 );
					phaseGridOne.Children.Insert
						( 3, MakePath( ref stateA.Forces, ref graphBrushV, ref strokeBrushV, 
												stateA.SampleCount*xWscale, graphHeight, maxY ) );
					}

				if( stateB.SampleCount > 0 )
					{
					phaseGridTwo.Children.RemoveAt( 3 );
					phaseGridTwo.Children.Insert
						( 3, MakePath( ref stateB.Forces, ref graphBrushV, ref strokeBrushV, 
												stateB.SampleCount*xWscale, graphHeight, maxY ) );
					}

				if( stateC.SampleCount > 0 )
					{
					phaseGridThree.Children.RemoveAt( 3 );
					phaseGridThree.Children.Insert
						( 3, MakePath( ref stateC.Forces, ref graphBrushV, ref strokeBrushV, 
													stateC.SampleCount*xWscale, graphHeight, maxY ) );
					}
				}
			return;
			}

		//prepares the previous, the selected and the next panel
		private void PrepPanel
						( 	ref List<Component> vts, 
							int from, int to, 
							ref SolverState stateA, 
							ref SolverState stateB, 
							ref SolverState stateC )
			{
			// from indexes elements and must be in range. For a single-zone element, to is not
			// used.
			// Straight and curved sections have no force channel: all three panels stay empty, as
			// a straight or curved neighbour's panel does.
			if( vts[from].Kind == Priority.bar || vts[from].Kind == Priority.curveBar ) return;

			// A single-zone element. Every other kind reaching this point is handled as a
			// multi-zone element indexed by to.
			if( vts[from].Kind == Priority.nodePressure )
				{
				PrepSinglePanel( ref vts, from, ref stateA, ref stateB, ref stateC );
				return;
				}

			PrepMultiPanel( ref vts, from, to, ref stateA, ref stateB, ref stateC );
			}

		//panels around an element with a single zone
		private void PrepSinglePanel
						( 	ref List<Component> vts, 
							int from, 
							ref SolverState stateA, 
							ref SolverState stateB, 
							ref SolverState stateC )
			{
			// Fills stateA with the previous element, stateB with element from and stateC with the
			// next element. A neighbour of a kind other than nodePressure or nodeForce leaves its
			// state unfilled. previousEndPosition carries the last position sample from one panel
			// into the next.
			int wc;

			double previousEndPosition = 0.0;

			if( from > 0 )		//the previous element:
				{
				// The previous element is drawn from its own start value, because the value passed
				// is 0.0 and 0.0 means no continuation. For a nodeForce neighbour, its last
				// keyframe is used.
				switch( vts[from-1].Kind )
					{
					case Priority.nodePressure:
						PrepSingleZone( 
										ref vts, from-1, phase, ref stateA, 0.0 );
						break;

					case Priority.nodeForce:
						PrepPathCalcForCurve(
										ref vts, from-1, ref stateA, previousEndPosition );
						break;
					}

				// The state may not have been filled when the neighbour's kind matched neither
				// case.
				if( stateA.Positions != null )
					{
					wc = stateA.Positions.Length;
					if( wc > 0 )
						previousEndPosition = stateA.Positions[wc-1];
					}
				}


			// A continuation value of exactly 0.0 counts as none, so if the previous panel ends at
			// 0 this one starts from its own initial value.
			PrepSingleZone( ref vts, from, phase, ref stateB, 
										previousEndPosition );

			wc = stateB.Positions.Length;
			if( wc > 0 ) previousEndPosition = stateB.Positions[wc-1];


			if( from < vts.Count - 1 )	//the next element:
				{
				switch( vts[from+1].Kind )
					{
					default: break;
					case Priority.nodePressure:
						PrepSingleZone( 
										ref vts, from+1, phase, ref stateC, 
										previousEndPosition );
						break;

					// The next multi-zone element is drawn from its first keyframe, index 0.
					case Priority.nodeForce:
						PrepPathCalcForCurve(
										ref vts, from+1, 0, phase, ref stateC, 
										previousEndPosition );
						break;
					}
				}
			}

		//panels around one segment of an element with several zones
		private void PrepMultiPanel
						( 	ref List<Component> vts, 
							int from, int step, 
							ref SolverState stateA, 
							ref SolverState stateB, 
							ref SolverState stateC )
			{
			// Neighbours come first from adjacent keyframes of the same track. stateA takes
			// keyframe step-1 if there is one, else the previous element; stateC takes step+1 if
			// it exists, else the next element.
			int nextStep = 0;
			double previousEndPosition = 0.0;
			int wc;

			if( step > 0 )		//the previous segment of the same element:
				{
				// The previous keyframe starts from its own initial value, since
				// previousEndPosition is still 0.0.
				PrepPathCalcForCurve( ref vts, from, step-1, phase, ref stateA, 
										previousEndPosition );
				if( stateA.Positions != null )
					{
					wc = stateA.Positions.Length;
					if( wc > 0 )
						previousEndPosition = stateA.Positions[wc-1];
					}
				}
			else if( from > 0 )	//the previous element:
				{
				if( vts[from-1].Kind == Priority.nodePressure )
					{
					PrepSingleZone( ref vts, from-1, phase, ref stateA, 0.0 );
					if( stateA.Positions != null )
						{
						wc = stateA.Positions.Length;
						if( wc > 0 )
							previousEndPosition = stateA.Positions[wc-1];
						}
					}
				else if( vts[from-1].Kind == Priority.nodeForce )
					{
					PrepPathCalcForCurve( ref vts, from-1, ref stateA, 
										previousEndPosition );
					if( stateA.Positions != null )
						{
						wc = stateA.Positions.Length;
						if( wc > 0 )
							previousEndPosition = stateA.Positions[wc-1];
						}
					}
				}

			PrepPathCalcForCurve( ref vts, from, step, phase, ref stateB, 
										previousEndPosition );

			wc = stateB.Positions.Length;
			if( wc > 0 ) previousEndPosition = stateB.Positions[wc-1];

			switch( phase )
				{
				case CurveKind.First:
					// A nextStep of 0 means no further keyframe, which cannot clash with a real
					// index because step+1 is at least 1. With 3 keyframes, step 1 gives 2, while
					// step 2 gives 0 and the next element is used.
					nextStep = step+1 < vts[from].MultiZone.FirstTrack.Keyframes.Count ? step+1 : 0;
					break;
				case CurveKind.Second:
					nextStep = step+1 < vts[from].MultiZone.SecondTrack.Keyframes.Count ? step+1 : 0;
					break;
				case CurveKind.Third:
					nextStep = step+1 < vts[from].MultiZone.ThirdTrack.Keyframes.Count ? step+1 : 0;
					break;
				}

			if( nextStep > 0 )	//the next segment of the same element:
				{
				PrepPathCalcForCurve( ref vts, from, nextStep, phase, ref stateC, 
										previousEndPosition );
				}
			else if( from < vts.Count - 1 )	//the next element:
				{
				switch( vts[from+1].Kind )
					{
					default: break;
					case Priority.nodePressure:
						PrepSingleZone( ref vts, from+1, phase, ref stateC, 
										previousEndPosition );
						break;

					case Priority.nodeForce:
						PrepPathCalcForCurve( ref vts, from+1, 0, phase, ref stateC, 
										previousEndPosition );
						break;
					}
				}
			}

		//fills the curves of an element with a single zone
		private void PrepSingleZone( 	ref List<Component> vts, 
											int from, CurveKind channel, ref SolverState state,
											double extensionFactor )				
			{
			// The sample count is the element's duration times pixelsPerPoint, truncated. Each
			// channel reads a different part of SingleZone as start value, step and curve state.
			state.SampleCount	= (int)(pixelsPerPoint * vts[from].Time());

			switch( channel )
				{
				case CurveKind.First:
					state.Time		= vts[from].SingleZone.Control.Initial;
					state.TimeStep	= vts[from].SingleZone.Roll.Value;
					state.State		= vts[from].SingleZone.Roll;

					break;
				case CurveKind.Second:  
					state.Time		= vts[from].SingleZone.Centre.Initial;
					state.TimeStep	= vts[from].SingleZone.Normal.Value;
					state.State		= vts[from].SingleZone.Normal;

					break;
				case CurveKind.Third:
					state.Time		= vts[from].SingleZone.Top.Initial;
					state.TimeStep	= vts[from].SingleZone.Lateral.Value;
					state.State		= vts[from].SingleZone.Lateral;

					break;
				}

			if( extensionFactor != 0.0 )	//continue from the end of the previous panel
				{
				state.Time = extensionFactor;
				}

			// Positions are always filled, the derivative arrays only when their layers are shown,
			// which matches RenderSelection reading them only under the same flags.
			coordCalc.FillCurve( ref state.State, state.Time, state.TimeStep, state.SampleCount, ref state.Positions, 0 );

			if( showVelocities )
				{
				coordCalc.FillFirstDerivative( ref state.State, state.Time, state.TimeStep, state.SampleCount, ref state.Velocities, 0 );
				}

			if( showForces )
				{
				coordCalc.FillSecondDerivative( ref state.State, state.Time, state.TimeStep, state.SampleCount, ref state.Forces, 0 );
				}

			return;
			}


		//fills the curves of the last segment of an element with several zones
		private void PrepPathCalcForCurve( ref List<Component> vts, 
												int from, ref SolverState state,
												double extensionFactor )
			{
			// Finds the last keyframe of the phase's track and delegates to the overload below.
			// The track needs at least one keyframe, since an empty one gives -1.
			int lastStep = 0;

			switch( phase )
				{
				case CurveKind.First:
					lastStep = vts[from].MultiZone.FirstTrack.Keyframes.Count - 1;
					break;
				case CurveKind.Second:
					lastStep = vts[from].MultiZone.SecondTrack.Keyframes.Count - 1;
					break;
				case CurveKind.Third:
					lastStep = vts[from].MultiZone.ThirdTrack.Keyframes.Count - 1;
					break;
				}

			PrepPathCalcForCurve( ref vts, from, lastStep, phase, ref state, 
											extensionFactor );
			}

		//fills the curves of one segment of an element with several zones
		private void PrepPathCalcForCurve( ref List<Component> vts, 
													int from, int step, CurveKind channel, 
													ref SolverState state, 
													double extensionFactor )
			{
			// Keyframe step of the chosen track supplies the values here: its Time sets the sample
			// count, Position.Initial the start value, and Key the curve state and step.
			switch( channel )
				{
				case CurveKind.First:
					state.SampleCount	= (int)(pixelsPerPoint * vts[from].MultiZone.FirstTrack.Keyframes[step].Time);
					state.Time			= vts[from].MultiZone.FirstTrack.Keyframes[step].Position.Initial;
					state.TimeStep		= vts[from].MultiZone.FirstTrack.Keyframes[step].Key.Value;
					state.State			= vts[from].MultiZone.FirstTrack.Keyframes[step].Key;

					break;
				case CurveKind.Second:
					state.SampleCount	= (int)(pixelsPerPoint * vts[from].MultiZone.SecondTrack.Keyframes[step].Time);
					state.Time			= vts[from].MultiZone.SecondTrack.Keyframes[step].Position.Initial;
					state.TimeStep		= vts[from].MultiZone.SecondTrack.Keyframes[step].Key.Value;
					state.State			= vts[from].MultiZone.SecondTrack.Keyframes[step].Key;

					break;
				case CurveKind.Third:
					state.SampleCount	= (int)(pixelsPerPoint * vts[from].MultiZone.ThirdTrack.Keyframes[step].Time);
					state.Time			= vts[from].MultiZone.ThirdTrack.Keyframes[step].Position.Initial;
					state.TimeStep		= vts[from].MultiZone.ThirdTrack.Keyframes[step].Key.Value;
					state.State			= vts[from].MultiZone.ThirdTrack.Keyframes[step].Key;

					break;
				}

			if( extensionFactor != 0.0 )	//continue from the end of the previous panel
				{
				state.Time = extensionFactor;
				}

			coordCalc.FillCurve( ref state.State, state.Time, state.TimeStep, state.SampleCount, ref state.Positions, 0 );

			if( showVelocities )
				{
				coordCalc.FillFirstDerivative( ref state.State, state.Time, state.TimeStep, state.SampleCount, ref state.Velocities, 0 );
				}

			if( showForces )
				{
				coordCalc.FillSecondDerivative( ref state.State, state.Time, state.TimeStep, state.SampleCount, ref state.Forces, 0 );
				}

			return;
			}


		//find currentMaxY:
		private double MaxMagnitude( double timeA, double timeB, double timeC, 
										double stepA, 
										double stepB, 
										double stepC )
			{
			// After these additions each step value holds start plus step, so Time -2 with
			// TimeStep 5 gives 3. The result is the largest of the six absolute values, here at
			// least 3.
			stepA += timeA;
			stepB += timeB;		
			stepC += timeC;

			timeA	= System.Math.Abs( timeA );
			timeB	= System.Math.Abs( timeB );
			timeC	= System.Math.Abs( timeC );
			stepA	= System.Math.Abs( stepA );
			stepB	= System.Math.Abs( stepB );
			stepC	= System.Math.Abs( stepC );

			double byMax = stepA;
			if( stepB > byMax )	byMax = stepB;
			if( stepC > byMax )	byMax = stepC;

			if( timeA > byMax )		byMax = timeA; 
			if( timeB > byMax )		byMax = timeB;
			if( timeC > byMax )		byMax = timeC;

			return byMax;
			}

			//find currentMaxY:
		double MaxMagnitude( ref double[] byFunction )
			{
			// A null array from an unfilled layer, or an empty array, scales as 0, which MakePath
			// turns into 1.
			if( byFunction == null ) return 0.0;

			double byMax = 0.0;

			foreach( var d in byFunction )
				{
				double byD = Math.Abs(d);
				if( byD > byMax )	
					{
					byMax = byD;
					}
				}

			return byMax;
			}

		internal void SetElements( ref List<Component> btp )
			{
			// Replaces the list reference read by the next RenderSelection; nothing is redrawn
			// here.
			elements = btp;
			}

		internal void RefreshOnDispatcher()
			{
			// Queues HideWindow on the application's dispatcher and returns at once, so a call
			// from another thread still hides the window on the UI thread. It hides the window
			// rather than redrawing it.
			Application.Current.Dispatcher.BeginInvoke( 
		                DispatcherPriority.Normal,
		                new ThreadStart( HideWindow ) );
			}

		void win_Closing( object sender, System.ComponentModel.CancelEventArgs e )
			{
			// Closing is always cancelled, so the window instance and its selection survive;
			// unchecking the owner's toggle takes the place of closing.
			e.Cancel = true;
			owner.DerivativePanelToggle.IsChecked = false;
			}

		void showFCheckbox_Click( object sender, RoutedEventArgs e )
			{
			showPositions		= layerOneCheck.IsChecked.Value;
			showVelocities		= layerTwoCheck.IsChecked.Value;
			showForces			= layerThreeCheck.IsChecked.Value;

			// With nothing selected yet, only the flags are stored.
			if( fromDisplacement < 0 ) return;

			RenderSelection( fromDisplacement, toDisplacement );
			}

		void showOriginal( object sender, RoutedEventArgs e )
			{
			// Only the slots of unchecked layers are cleared, by putting empty placeholders back
			// at the same indexes. Checked layers are not redrawn here.
			showPositions = layerOneCheck.IsChecked.Value;

			if( showPositions == false )
				{
				phaseGridOne.Children.RemoveAt( 1 );
				phaseGridTwo.Children.RemoveAt( 1 );
				phaseGridThree.Children.RemoveAt( 1 );

				phaseGridOne.Children.Insert( 1, new Control() );
				phaseGridTwo.Children.Insert( 1, new Control() );
				phaseGridThree.Children.Insert( 1, new Control() );
				}

			showVelocities	= layerTwoCheck.IsChecked.Value;

			if( showVelocities == false )
				{
				phaseGridOne.Children.RemoveAt( 2 );
				phaseGridTwo.Children.RemoveAt( 2 );
				phaseGridThree.Children.RemoveAt( 2 );

				phaseGridOne.Children.Insert( 2, new Control() );
				phaseGridTwo.Children.Insert( 2, new Control() );
				phaseGridThree.Children.Insert( 2, new Control() );
				}

			showForces			= layerThreeCheck.IsChecked.Value;

			if( showForces == false )
				{
				phaseGridOne.Children.RemoveAt( 3 );
				phaseGridTwo.Children.RemoveAt( 3 );
				phaseGridThree.Children.RemoveAt( 3 );

				phaseGridOne.Children.Insert( 3, new Control() );
				phaseGridTwo.Children.Insert( 3, new Control() );
				phaseGridThree.Children.Insert( 3, new Control() );
				}
			}

		void use_choice_1_Click( object sender, RoutedEventArgs e )
			{
			phase = CurveKind.First;

			// phase is set first because RenderSelection's fill methods read it.
			if( fromDisplacement < 0 ) return;

			// The selected keyframe of the newly chosen track, as the owner passes it.
			RenderSelection( fromDisplacement, owner.FirstPointList.SelectedIndex );
			}

		void use_choice_2_Click( object sender, RoutedEventArgs e )
			{
			phase = CurveKind.Second;

			if( fromDisplacement < 0 ) return;

			// The selected keyframe of the newly chosen track, as the owner passes it.
			RenderSelection( fromDisplacement, owner.MomentList.SelectedIndex );
			}

		void use_choice_3_Click( object sender, RoutedEventArgs e )
			{
			phase = CurveKind.Third;

			if( fromDisplacement < 0 ) return;

			// The selected keyframe of the newly chosen track, as the owner passes it.
			RenderSelection( fromDisplacement, owner.LoadList.SelectedIndex );
			}

		void win_Load( object sender, EventArgs e )
			{
				//apply the glass frame and listen for composition changes:
			IntPtr mainWindowPtr = GlassHelper.ApplyGlassEffect( this );

			// On a zero handle no hook is added, so later composition changes are not followed.
			if( mainWindowPtr != IntPtr.Zero )
				{
				HwndSource mainWindowSrc = HwndSource.FromHwnd( mainWindowPtr );
				mainWindowSrc.AddHook( new HwndSourceHook( WndProc ) );
				}
			}

		private void win_MouseDown( object sender, System.Windows.Input.MouseButtonEventArgs e )
			{
			// DragMove lets a press anywhere that reaches this handler move the window.
			DragMove();
			}

		void HideWindow()
			{
			Hide();
			}
		}
	}
