/*
 * Turns a list of track components into either a binary-serialized track file or a big-endian
 * element file of spline points, and reads track files back. Export runs in a fixed order. It
 * samples the components into SimulationState points, either spread over the whole length or
 * component by component. It can then align and smooth the orientations, alternately refining
 * tangents and handle lengths. After that it derives and wraps a roll per point, turns the curve
 * about the vertical axis, and writes the points. The export helpers share state only through the
 * list of SimulationState objects, which each step changes in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Windows.Media.Media3D;

internal sealed class NoLimitsExporter {
   public NoLimitsExporter() {
   }
   /// <summary>
   /// Builds an ElementGroup from the components and settings and serializes it to path,
   /// overwriting any existing file. Returns the file name without its directory, or an empty
   /// string if FileInfo rejected the path; any failure is reported in a message box, not thrown.
   /// </summary>
   public string SaveTrackFile( string path, ref List<Component> components, double value1, double value2, double value3, double value4, double value5, double value6, int mode ) {
      ElementGroup group = new ElementGroup( ref components, value1, value2, value3, value4, value5, value6, mode );
      BinaryFormatter formatter = null;
      Stream stream = null;
      string fileName = "";
      try {
         FileInfo info = new FileInfo( path );
         // The name is taken before the stream opens, so it is returned even when the later open
         // or Serialize call fails.
         fileName = info.Name;
         formatter = new BinaryFormatter();
         stream = new FileStream( path, FileMode.Create, FileAccess.Write, FileShare.None );
         formatter.Serialize( stream, group );
      }
      catch {
         MessageBox.Show( "There was a problem trying to save the file! It most likely failed to save properly.", "File Save Error" );
      }
      finally {
         if (stream != null) {
            stream.Close();
         }
      }
      return fileName;
   }
   /// <summary>
   /// Returns the deserialized ElementGroup, or null after showing a message box if the file cannot
   /// be opened, read or bound.
   /// </summary>
   public ElementGroup LoadTrackFile( string path ) {
      ElementGroup group = null;
      BinaryFormatter formatter = null;
      Stream stream = null;
      try {
         FileInfo info = new FileInfo( path );
         stream = new FileStream( path, FileMode.Open, FileAccess.Read );
         formatter = new BinaryFormatter();
         // Set before Deserialize so every type name in the stream goes through TrackFileBinder.
         formatter.Binder = new TrackFileBinder();
         group = (ElementGroup)formatter.Deserialize( stream );
      }
      catch {
         MessageBox.Show( "An error prevented newton from opening that file.", "File Open Error" );
      }
      finally {
         if (stream != null) {
            stream.Close();
         }
      }
      return group;
   }
   /// <summary>
   /// A track file may name only the program's own serializable types, lists of them and the WPF
   /// 3D values they hold; any other type stops the load before it is built.
   /// </summary>
   private sealed class TrackFileBinder : SerializationBinder {
      private const string ListPrefix = "System.Collections.Generic.List`1[[";
      public override Type BindToType( string assemblyName, string typeName ) {
         Type type = null;
         // Compares simple assembly names only, so track files written by any version of the same
         // assembly still bind.
         string simpleName = new AssemblyName( assemblyName ).Name;
         if (simpleName == typeof( ElementGroup ).Assembly.GetName().Name) {
            type = typeof( ElementGroup ).Assembly.GetType( typeName );
         }
         else if (simpleName == "PresentationCore" && (typeName == typeof( Quaternion ).FullName || typeName == typeof( Vector3D ).FullName)) {
            type = typeof( Quaternion ).Assembly.GetType( typeName );
         }
         else if (simpleName == "mscorlib" && typeName.StartsWith( ListPrefix ) && typeName.EndsWith( "]]" )) {
            // For "System.Collections.Generic.List`1[[A.B, Asm, Version=1]]" the argument is "A.B,
            // Asm, Version=1"; text before the first comma is the element type name and the rest
            // is its assembly name.
            string argument = typeName.Substring( ListPrefix.Length, typeName.Length - ListPrefix.Length - 2 );
            int comma = argument.IndexOf( ',' );
            // The element type is bound by the same rules, so a list of a type outside the
            // program's own assembly and the two WPF types is rejected too.
            type = typeof( List<> ).MakeGenericType( this.BindToType( argument.Substring( comma + 1 ).Trim(), argument.Substring( 0, comma ) ) );
         }
         if (type == null || !type.IsSerializable) {
            throw new SerializationException( "A track file cannot hold the type " + typeName + "." );
         }
         return type;
      }
   }
   /// <summary>
   /// Exports components firstIndex through lastIndex as an element file. The perComponent flag
   /// picks the sampler. With useOffset the offset points in Position form the curve, otherwise the
   /// centre points in Velocity do. smooth turns on orientation smoothing and the repeated
   /// direction and handle refinement.
   /// </summary>
   public void ExportToNoLimits( string path, ref List<Component> components, bool useOffset, bool isActive, bool isLocked, bool smooth, bool extraOption, bool perComponent, double spacing, int smoothIterations, int blendWidth, double offset, int firstIndex, int lastIndex ) {
      List<SimulationState> states;
      if (perComponent) {
         states = this.BuildStatesPerComponent( ref components, spacing, offset, firstIndex, lastIndex, isActive, isLocked, useOffset, perComponent );
      }
      else {
         states = this.BuildStatesByTotalLength( ref components, spacing, offset, firstIndex, lastIndex, isActive, isLocked, useOffset );
      }
      // A spline needs at least a start and an end point; a single state gives nothing to join.
      if (states.Count < 2) {
         MessageBox.Show( "The track element cannot be saved because it is too short to convert to a NoLimits file!", "File Save Error" );
      }
      else {
         if (smooth) {
            // Signs are aligned first because a quaternion and its negation are the same rotation,
            // but their sum used in smoothing would cancel toward zero.
            this.AlignQuaternionSigns( ref states );
            this.SmoothOrientations( ref states, smoothIterations, blendWidth, offset );
            // Direction and handle length each depend on the other, so they are recomputed
            // alternately for five rounds to let them settle.
            for (int pass = 0; pass < 5; pass++) {
               this.UpdateDirections( ref states, useOffset );
               this.ComputeControlLengths( ref states, offset, useOffset );
            }
         }
         else {
            this.ComputeControlLengths( ref states, offset, useOffset );
         }
         // Roll uses the final directions, so it comes after the refinement; it must come before
         // NormalizeRoll, which wraps its result.
         this.ComputeRoll( ref states, offset, useOffset );
         this.NormalizeRoll( ref states, useOffset, offset );
         // The turn is about the Y axis, which keeps the world-up used by ComputeRoll and all
         // lengths, so roll and handle lengths stay valid afterwards.
         this.AlignToXAxis( ref states, useOffset );
         this.WriteElementFile( path, ref states, isActive, isLocked, useOffset );
      }
   }
   /// <summary>
   /// Picks points at near-equal distances over the total length of the range. The first point
   /// comes from the first component's start values. The others come from samples whose accumulated
   /// Velocity reaches the current spacing. The last point is the final sample of lastIndex.
   /// </summary>
   private List<SimulationState> BuildStatesByTotalLength( ref List<Component> components, double spacing, double offset, int firstIndex, int lastIndex, bool isActive, bool isLocked, bool useOffset ) {
      List<SimulationState> states = new List<SimulationState>();
      double remaining = 0.0;
      double travelled = 0.0;
      int sampleCount = 0;
      for (int i = firstIndex; i <= lastIndex; i++) {
         remaining += components[i].Length();
      }
      // Example: a total of 105 with spacing 10 gives Math.Round(10.5) = 10 points
      // (round-half-to-even), so spacing becomes 10.5.
      int pointsLeft = (int)Math.Round(remaining / spacing);
      spacing = remaining / pointsLeft;
      states.Add( this.CreateStartState( ref components, firstIndex, offset, isActive, isLocked, useOffset ) );
      for (int componentIndex = firstIndex; componentIndex <= lastIndex; componentIndex++) {
         sampleCount = components[componentIndex].Samples().Count;
         for (int sampleIndex = 0; sampleIndex < sampleCount && pointsLeft > 1; sampleIndex++) {
            // Each sample's Velocity is added as the distance covered since the previous sample.
            travelled += components[componentIndex].Samples()[sampleIndex].Velocity;
            double time = components[componentIndex].Samples()[sampleIndex].Time;
            // A negative or NaN sample time ends sampling early and returns the points found so
            // far, without the final end point.
            if (time < 0.0 || double.IsNaN(time)) {
               return states;
            }
            // The actual distance travelled, which may overshoot the spacing, is taken from
            // remaining, and the spacing is recomputed. This spreads the overshoot over the points
            // still to place. Sampling stops once pointsLeft reaches 1, because the end point is
            // added after the loop.
            if (travelled >= spacing) {
               remaining -= travelled;
               pointsLeft--;
               spacing = remaining / pointsLeft;
               travelled = 0.0;
               states.Add( this.CreateState( ref components, componentIndex, sampleIndex, states.Count, isActive, isLocked, useOffset ) );
            }
         }
      }
      // sampleCount here holds the last component's sample count; when it is zero no end point is
      // added.
      if (sampleCount > 0) {
         states.Add( this.CreateState( ref components, lastIndex, components[lastIndex].Samples().Count - 1, states.Count, isActive, isLocked, useOffset ) );
      }
      return states;
   }
   /// <summary>
   /// Like BuildStatesByTotalLength, but spacing is fitted to each component separately and each
   /// component's last sample is always added. That puts a point exactly on every component joint.
   /// </summary>
   private List<SimulationState> BuildStatesPerComponent( ref List<Component> components, double spacing, double offset, int firstIndex, int lastIndex, bool isActive, bool isLocked, bool useOffset, bool perComponent ) {
      List<SimulationState> states = new List<SimulationState>();
      double remaining = 0.0;
      double travelled = 0.0;
      states.Add( this.CreateStartState( ref components, firstIndex, offset, isActive, isLocked, useOffset ) );
      for (int componentIndex = firstIndex; componentIndex <= lastIndex; componentIndex++) {
         int sampleCount = components[componentIndex].Samples().Count;
         remaining = components[componentIndex].Length();
         // For a component shorter than half the spacing, pointsLeft rounds to 0 or 1, so the
         // inner loop is skipped and only its end sample is added.
         int pointsLeft = (int)Math.Round(remaining / spacing);
         double localSpacing = remaining / pointsLeft;
         travelled = 0.0;
         for (int sampleIndex = 0; sampleIndex < sampleCount && pointsLeft > 1; sampleIndex++) {
            travelled += components[componentIndex].Samples()[sampleIndex].Velocity;
            if (travelled >= localSpacing) {
               remaining -= travelled;
               pointsLeft--;
               localSpacing = remaining / pointsLeft;
               travelled = 0.0;
               states.Add( this.CreateState( ref components, componentIndex, sampleIndex, states.Count, isActive, isLocked, useOffset ) );
            }
         }
         states.Add( this.CreateState( ref components, componentIndex, sampleCount - 1, states.Count, isActive, isLocked, useOffset ) );
      }
      return states;
   }
   /// <summary>
   /// Makes a state from one sample. Velocity holds the sample's Strain, Curvature and Rotation,
   /// Position holds its Stress, Moment and Displacement, and index is the state's place in the
   /// list.
   /// </summary>
   private SimulationState CreateState( ref List<Component> components, int componentIndex, int sampleIndex, int index, bool isActive, bool isLocked, bool useOffset ) {
      SimulationState state = new SimulationState();
      state.Velocity = new Vector3D( components[componentIndex].Samples()[sampleIndex].Strain, components[componentIndex].Samples()[sampleIndex].Curvature, components[componentIndex].Samples()[sampleIndex].Rotation );
      state.Position = new Vector3D( components[componentIndex].Samples()[sampleIndex].Stress, components[componentIndex].Samples()[sampleIndex].Moment, components[componentIndex].Samples()[sampleIndex].Displacement );
      state.IsActive = isActive;
      state.IsLocked = isLocked;
      state.Index = index;
      state.Direction = this.ComputeDirection( ref components, componentIndex, sampleIndex, useOffset );
      state.Kind = components[componentIndex].Kind;
      
      // With the mode off, the sample's three angles are authoritative and the orientation is
      // built from them. Otherwise TargetOrientation is authoritative and the angles are read back
      // from it. Both branches store the third angle negated in Damping.
      if (components[componentIndex].Mode() == Toggle.Off) {
         state.IsFixed = false;
         state.Energy = components[componentIndex].Samples()[sampleIndex].Torque;
         state.Time = components[componentIndex].Samples()[sampleIndex].Tension;
         state.Damping = -components[componentIndex].Samples()[sampleIndex].Compression;
         state.Orientation = this.EulerToQuaternion( state.Energy, state.Time, state.Damping );
      }
      else {
         state.IsFixed = true;
         state.Orientation = components[componentIndex].Samples()[sampleIndex].TargetOrientation;
         double yaw, pitch, roll;
         this.QuaternionToEuler( state.Orientation, out yaw, out pitch, out roll );
         state.Energy = yaw;
         state.Time = pitch;
         state.Damping = -roll;
      }
      return state;
   }
   /// <summary>
   /// Gives the unit tangent at a sample as the normalized difference between its next and previous
   /// neighbours. Neighbours may come from adjacent components and even from outside the export
   /// range. With useOffset the offset points are used. Example: neighbours (0,0,0) and (2,0,0)
   /// give (1,0,0).
   /// </summary>
   private Vector3D ComputeDirection( ref List<Component> components, int componentIndex, int sampleIndex, bool useOffset ) {
      Point3D previousPoint = default(Point3D);
      Point3D nextPoint = default(Point3D);
      Vector3D direction = default(Vector3D);
      bool hasNeighbours = true;
      StepResult neighbour = this.PreviousSample( ref components, componentIndex, sampleIndex );
      if (neighbour == null) {
         hasNeighbours = false;
         // At the very start of the list there is no previous sample, so the component's initial
         // rotation applied to the X axis gives the tangent.
         direction = this.RotateUnitX( components[componentIndex].Orientation().InitialRotation );
      }
      else if (useOffset) {
         previousPoint = new Point3D( neighbour.Stress, neighbour.Moment, neighbour.Displacement );
      }
      else {
         previousPoint = new Point3D( neighbour.Strain, neighbour.Curvature, neighbour.Rotation );
      }
      neighbour = this.NextSample( ref components, componentIndex, sampleIndex );
      if (neighbour == null) {
         hasNeighbours = false;
         // This assignment comes after the start case. If both neighbours are missing, the final
         // rotation wins.
         direction = this.RotateUnitX( components[componentIndex].Orientation().FinalRotation );
      }
      else if (useOffset) {
         nextPoint = new Point3D( neighbour.Stress, neighbour.Moment, neighbour.Displacement );
      }
      else {
         nextPoint = new Point3D( neighbour.Strain, neighbour.Curvature, neighbour.Rotation );
      }
      if (hasNeighbours) {
         direction = nextPoint - previousPoint;
      }
      direction.Normalize();
      return direction;
   }
   /// <summary>
   /// Steps back one sample, crossing into the last sample of the previous component at a component
   /// start; null only at sample 0 of component 0.
   /// </summary>
   private StepResult PreviousSample( ref List<Component> components, int componentIndex, int sampleIndex ) {
      if (sampleIndex > 0) {
         return components[componentIndex].Samples()[sampleIndex - 1];
      }
      if (componentIndex > 0) {
         return components[componentIndex - 1].Samples()[components[componentIndex - 1].Samples().Count - 1];
      }
      return null;
   }
   /// <summary>
   /// Steps forward one sample, crossing into the first sample of the next component; null only
   /// after the last sample of the last component.
   /// </summary>
   private StepResult NextSample( ref List<Component> components, int componentIndex, int sampleIndex ) {
      if (sampleIndex < components[componentIndex].Samples().Count - 1) {
         return components[componentIndex].Samples()[sampleIndex + 1];
      }
      if (componentIndex < components.Count - 1) {
         return components[componentIndex + 1].Samples()[0];
      }
      return null;
   }
   private Vector3D ComputeForwardVector( StepResult sample ) {
      double cosFirst = Math.Cos( sample.Torque / 2.0 );
      double cosSecond = Math.Cos( sample.Tension / 2.0 );
      double cosThird = Math.Cos( sample.Compression / 2.0 );
      double sinFirst = Math.Sin( sample.Torque / 2.0 );
      double sinSecond = Math.Sin( sample.Tension / 2.0 );
      double sinThird = Math.Sin( sample.Compression / 2.0 );
      double w = cosThird * cosSecond * cosFirst - sinThird * sinSecond * sinFirst;
      double x = cosThird * sinSecond * sinFirst + cosSecond * cosFirst * sinThird;
      double y = cosThird * cosSecond * sinFirst + sinThird * cosFirst * sinSecond;
      double z = cosThird * cosFirst * sinSecond - sinThird * cosSecond * sinFirst;
      Quaternion rotation = new Quaternion( x, y, z, w );
      Quaternion conjugate = new Quaternion( x, y, z, w );
      conjugate.Conjugate();
      Quaternion unitX = new Quaternion( 1.0, 0.0, 0.0, 0.0 );
      Quaternion result = rotation * unitX * conjugate;
      return new Vector3D( result.X, result.Y, result.Z );
   }
   /// <summary>
   /// Treats (1,0,0) as a pure quaternion and sandwiches it between the conjugate and the rotation.
   /// The vector part of the product is the rotated X axis, the same order used for the offset
   /// vector elsewhere.
   /// </summary>
   private Vector3D RotateUnitX( Quaternion rotation ) {
      Quaternion unitX = new Quaternion( 1.0, 0.0, 0.0, 0.0 );
      Quaternion conjugate = rotation;
      conjugate.Conjugate();
      Quaternion result = conjugate * unitX * rotation;
      return new Vector3D( result.X, result.Y, result.Z );
   }
   /// <summary>
   /// Copies an object graph by serializing it to memory and reading it back. Everything reachable
   /// from source must therefore be serializable.
   /// </summary>
   private T DeepClone<T>( T source ) {
      BinaryFormatter formatter = new BinaryFormatter();
      MemoryStream stream = new MemoryStream();
      formatter.Serialize( stream, source );
      stream.Seek( 0L, SeekOrigin.Begin );
      T copy = (T)formatter.Deserialize( stream );
      stream.Close();
      return copy;
   }
   /// <summary>
   /// Builds the first state from the component's initial point and angle values instead of from a
   /// sample. The tangent still comes from ComputeDirection at sample 0, whose previous neighbour
   /// is the prior component's last sample when one exists.
   /// </summary>
   private SimulationState CreateStartState( ref List<Component> components, int componentIndex, double offset, bool isActive, bool isLocked, bool useOffset ) {
      SimulationState state = new SimulationState();
      Quaternion offsetVector = new Quaternion( 0.0, -offset, 0.0, 0.0 );
      state.Velocity = new Vector3D( components[componentIndex].SixthPoint().Initial, components[componentIndex].SeventhPoint().Initial, components[componentIndex].EighthPoint().Initial );
      state.Energy = components[componentIndex].FirstPoint().Initial;
      state.Time = components[componentIndex].SecondPoint().Initial;
      state.Damping = components[componentIndex].ThirdPoint().Initial;
      state.Index = 0;
      state.IsFixed = components[componentIndex].Mode() == Toggle.On;
      state.Kind = components[componentIndex].Kind;
      state.Orientation = components[componentIndex].Orientation().InitialRotation;
      Quaternion rotated = state.Orientation;
      Quaternion conjugate = state.Orientation;
      conjugate.Conjugate();
      // The offset (0,-offset,0) is rotated by the orientation. Example: identity orientation and
      // offset 1 give Position = Velocity + (0,-1,0).
      rotated = conjugate * offsetVector * rotated;
      state.Position = new Vector3D( state.Velocity.X + rotated.X, state.Velocity.Y + rotated.Y, state.Velocity.Z + rotated.Z );
      state.IsActive = isActive;
      state.IsLocked = isLocked;
      state.Direction = this.ComputeDirection( ref components, componentIndex, 0, useOffset );
      return state;
   }
   /// <summary>
   /// Sets Damping to the roll of every state. With a real offset (|offset| at least 0.25 and
   /// useOffset), interior rolls are measured from the geometry and the two end states only have
   /// their sign flipped. Otherwise every stored angle just has its sign flipped.
   /// </summary>
   private void ComputeRoll( ref List<SimulationState> states, double offset, bool useOffset ) {
      int count = states.Count;
      Vector3D up = new Vector3D( 0.0, 1.0, 0.0 );
      // Adds a half turn for zero or negative offsets, where the offset point lies on the other
      // side of the centre line.
      double rollOffset = (offset > 0.0) ? 0.0 : (-3.141592653589793);
      if (Math.Abs( offset ) >= 0.25 && useOffset) {
         states[0].Damping = -states[0].Damping;
         states[count - 1].Damping = -states[count - 1].Damping;
         for (int i = 1; i < count - 1; i++) {
            Vector3D direction = states[i].Direction;
            // Points from the offset point back to the centre point, so its angle around the
            // tangent is the bank.
            Vector3D toCentre = states[i].Velocity - states[i].Position;
            toCentre.Normalize();
            // Example: tangent (1,0,0) with the centre directly above gives side (0,0,1), normal
            // (0,1,0) and toCentre (0,1,0), so Atan2(0,1) = 0 and roll is 0.
            Vector3D side = Vector3D.CrossProduct( direction, up );
            side.Normalize();
            Vector3D normal = Vector3D.CrossProduct( side, direction );
            normal.Normalize();
            double sideAmount = Vector3D.DotProduct( side, toCentre );
            double normalAmount = Vector3D.DotProduct( normal, toCentre );
            double previousRoll = states[i].Damping;
            states[i].Damping = Math.Atan2( sideAmount, normalAmount ) + rollOffset;
            // A tangent parallel to up makes side zero and the normalized vectors NaN; the state
            // then keeps its previous, unflipped value.
            if (double.IsNaN( states[i].Damping )) {
               states[i].Damping = previousRoll;
            }
         }
      }
      else {
         for (int i = 0; i < count; i++) {
            states[i].Damping = -states[i].Damping;
         }
      }
   }
   /// <summary>
   /// Wraps each roll into the range −π to π. Example: 7 becomes about 0.717 and −4 becomes about
   /// 2.283.
   /// </summary>
   private void NormalizeRoll( ref List<SimulationState> states, bool useOffset, double offset ) {
      foreach (SimulationState current in states) {
         double roll = current.Damping;
         roll %= 6.2831853071795862;
         if (Math.Abs( roll ) > 3.141592653589793) {
            roll -= Math.Sign( roll ) * 6.2831853071795862;
         }
         if (Math.Abs( offset ) >= 0.25 && useOffset) {
            current.Damping = roll;
         }
         else if (Math.Abs( current.Time ) % 6.2831853071795862 < 1.5707963267948966 || Math.Abs( current.Time ) % 6.2831853071795862 > 4.71238898038469) {
            current.Damping = roll;
         }
         else {
            current.Damping = roll + 3.141592653589793;
         }
      }
   }
   /// <summary>
   /// Blends each interior orientation toward the sum of its two neighbours, then rebuilds every
   /// Position from its new orientation. The end states keep their orientations, and weights ramp
   /// up from them over blendWidth states.
   /// </summary>
   private void SmoothOrientations( ref List<SimulationState> states, int iterations, int blendWidth, double offset ) {
      int count = states.Count;
      // Too few states to fit the ramps at both ends leaves the orientations and positions
      // unchanged.
      if (count < blendWidth * 2 + 1) {
         return;
      }
      Quaternion offsetVector = new Quaternion( 0.0, -offset, 0.0, 0.0 );
      double weight = 1.0;
      double keep = 0.0;
      for (int pass = 0; pass < iterations; pass++) {
         // Each pass reads a copy of the previous pass's values, so updating one state does not
         // feed into its neighbour within the same pass.
         List<SimulationState> previous = this.DeepClone( states );
         for (int i = 1; i < count - 1; i++) {
            if (blendWidth > 0) {
               // Example with blendWidth 4: state 1 gets weight 0 and keeps its orientation, state
               // 3 gets 0.5, and states 5 onward get 1. When blendWidth is 0, weight stays 1 and
               // keep stays 0 everywhere.
               if (i <= blendWidth + 1) {
                  weight = this.SmootherStep( (double)(i - 1), (double)blendWidth );
               }
               else if (count - i - 1 <= blendWidth + 1) {
                  weight = this.SmootherStep( (double)(count - i - 2), (double)blendWidth );
               }
               else {
                  weight = 1.0;
               }
               weight = ((weight > 1.0) ? 1.0 : weight);
               keep = 1.0 - weight;
            }
            Quaternion current = previous[i].Orientation;
            // The sum is not halved, because the blended quaternion is normalized right after.
            Quaternion neighbours = previous[i - 1].Orientation + previous[i + 1].Orientation;
            states[i].Orientation = new Quaternion( keep * current.X + weight * neighbours.X, keep * current.Y + weight * neighbours.Y, keep * current.Z + weight * neighbours.Z, keep * current.W + weight * neighbours.W );
            states[i].Orientation.Normalize();
         }
      }
      // Positions depend on orientation through the rotated offset, so they are recomputed here
      // the same way as in CreateStartState.
      for (int i = 0; i < count; i++) {
         Quaternion rotated = states[i].Orientation;
         Quaternion conjugate = rotated;
         conjugate.Conjugate();
         rotated = conjugate * offsetVector * rotated;
         states[i].Position.X = states[i].Velocity.X + rotated.X;
         states[i].Position.Y = states[i].Velocity.Y + rotated.Y;
         states[i].Position.Z = states[i].Velocity.Z + rotated.Z;
      }
   }
   /// <summary>
   /// Evaluates 6t⁵ − 15t⁴ + 10t³ with t = value / range, which goes from 0 at t = 0 through 0.5 at
   /// t = 0.5 to 1 at t = 1, with flat ends.
   /// </summary>
   private double SmootherStep( double value, double range ) {
      double t = value / range;
      return t * t * t * (t * (6.0 * t - 15.0) + 10.0);
   }
   /// <summary>
   /// Sets the two Bézier handle lengths of every segment from its chord and the tangents at its
   /// ends. Stiffness is the outgoing handle of the start state and Mass the incoming handle of the
   /// end state. The first state's Mass and the last state's Stiffness are never set here.
   /// </summary>
   private void ComputeControlLengths( ref List<SimulationState> states, double offset, bool useOffset ) {
      int count = states.Count;
      for (int i = 0; i < count - 1; i++) {
         Vector3D chord = useOffset ? Vector3D.Subtract( states[i + 1].Position, states[i].Position ) : Vector3D.Subtract( states[i + 1].Velocity, states[i].Velocity );
         double length = chord.Length;
         chord.Normalize();
         double startDot = Vector3D.DotProduct( states[i].Direction, chord );
         double endDot = Vector3D.DotProduct( states[i + 1].Direction, chord );
         // Length is 2L / (3(1 + cos)), where cos is between tangent and chord. Example: a tangent
         // along a chord of 9 gives 3, one third of it; a perpendicular tangent gives 6.
         double outLength = 2.0 * length / (1.0 + startDot) / 3.0;
         double inLength = 2.0 * length / (1.0 + endDot) / 3.0;
         states[i].Stiffness = outLength;
         states[i + 1].Mass = inLength;
      }
   }
   /// <summary>
   /// Resets each interior tangent to point from the previous state's outgoing handle end to the
   /// next state's incoming handle end. This uses the lengths from ComputeControlLengths, and the
   /// end tangents stay fixed.
   /// </summary>
   private void UpdateDirections( ref List<SimulationState> states, bool useOffset ) {
      int count = states.Count;
      for (int i = 1; i < count - 1; i++) {
         Vector3D previousHandle, nextHandle;
         if (useOffset) {
            previousHandle = states[i - 1].Position + states[i - 1].Stiffness * states[i - 1].Direction;
            nextHandle = states[i + 1].Position - states[i + 1].Mass * states[i + 1].Direction;
         }
         else {
            previousHandle = states[i - 1].Velocity + states[i - 1].Stiffness * states[i - 1].Direction;
            nextHandle = states[i + 1].Velocity - states[i + 1].Mass * states[i + 1].Direction;
         }
         states[i].Direction = nextHandle - previousHandle;
         states[i].Direction.Normalize();
      }
   }
   /// <summary>
   /// Turns the points and tangents about the Y axis so the horizontal part of the first tangent
   /// points along +X. Only the point set chosen by useOffset is turned, which is the one
   /// WriteElementPoints reads.
   /// </summary>
   private void AlignToXAxis( ref List<SimulationState> states, bool useOffset ) {
      int count = states.Count;
      Vector3D xAxis = new Vector3D( 1.0, 0.0, 0.0 );
      Vector3D zAxis = new Vector3D( 0.0, 0.0, 1.0 );
      Vector3D start = states[0].Direction;
      if (start.LengthSquared != 1.0) {
         start.Normalize();
      }
      double alongX = Vector3D.DotProduct( xAxis, start );
      double alongZ = Vector3D.DotProduct( zAxis, start );
      // A first tangent with no Z part already lies in the X-Y plane, so nothing is turned.
      if (alongZ != 0.0) {
         // The fixed cos 1 and sin 0 terms reduce the quaternion to a turn by angle about Y.
         // Example: a first tangent (0,0,1) gives angle π/2 and is turned onto (1,0,0).
         double angle = Math.Atan2( alongZ, alongX );
         double cosHalf = Math.Cos( 0.5 * angle );
         double cosSecond = 1.0;
         double cosThird = 1.0;
         double sinHalf = Math.Sin( 0.5 * angle );
         double sinSecond = 0.0;
         double sinThird = 0.0;
         Quaternion rotation = new Quaternion();
         rotation.W = cosThird * cosSecond * cosHalf - sinThird * sinSecond * sinHalf;
         rotation.X = cosThird * sinSecond * sinHalf + cosSecond * cosHalf * sinThird;
         rotation.Y = cosThird * cosSecond * sinHalf + sinThird * cosHalf * sinSecond;
         rotation.Z = cosThird * cosHalf * sinSecond - sinThird * cosSecond * sinHalf;
         Quaternion conjugate = rotation;
         conjugate.Conjugate();
         for (int i = 0; i < count; i++) {
            Quaternion point = useOffset ? new Quaternion( states[i].Position.X, states[i].Position.Y, states[i].Position.Z, 0.0 ) : new Quaternion( states[i].Velocity.X, states[i].Velocity.Y, states[i].Velocity.Z, 0.0 );
            point = rotation * point * conjugate;

            if(useOffset)
               states[i].Position = new Vector3D( point.X, point.Y, point.Z );

            else
               states[i].Velocity = new Vector3D( point.X, point.Y, point.Z );

            point = new Quaternion( states[i].Direction.X, states[i].Direction.Y, states[i].Direction.Z, 0.0 );
            point = rotation * point * conjugate;
            states[i].Direction = new Vector3D( point.X, point.Y, point.Z );
         }
      }
   }
   /// <summary>
   /// Writes the element file: a four-character tag, a length field at byte 4, the segment count at
   /// byte 72, then the point records. The length is written last because it is known only once the
   /// points are done. Errors are shown in a message box, not thrown.
   /// </summary>
   private void WriteElementFile( string path, ref List<SimulationState> states, bool isActive, bool isLocked, bool useOffset ) {
      FileStream stream = null;
      BinaryWriter writer = null;
      try {
         stream = new FileStream( path, FileMode.Create );
         // With ASCII encoding each char below goes out as a single byte.
         writer = new BinaryWriter( stream, System.Text.Encoding.ASCII );
         writer.Write( 'E' );
         writer.Write( 'L' );
         writer.Write( 'E' );
         writer.Write( 'M' );
         // Bytes 4 to 71 are skipped here; the length at 4 is filled in later.
         writer.BaseStream.Position = 72L;
         writer.Write( this.ToBigEndian( states.Count - 1 ) );
         this.WriteElementPoints( ref writer, ref states, isActive, isLocked, useOffset );
         writer.BaseStream.Position = 4L;
         // The stored length counts everything after the first eight bytes, the tag and this
         // field.
         writer.Write( this.ToBigEndian( (int)stream.Length - 8 ) );
      }
      catch {
         MessageBox.Show( "There was an error in saving the track as an element!", "Save Element Error" );
      }
      finally {
         if (writer != null) {
            writer.Close();
         }
      }
   }
   /// <summary>
   /// Reverses the bytes from BitConverter, which on a little-endian machine gives big-endian
   /// order.
   /// </summary>
   private byte[] ToBigEndian( int value ) {
      byte[] bytes = BitConverter.GetBytes( value );
      Array.Reverse( bytes );
      return bytes;
   }
   private byte[] ToBigEndian( float value ) {
      byte[] bytes = BitConverter.GetBytes( value );
      Array.Reverse( bytes );
      return bytes;
   }
   /// <summary>
   /// Writes point records relative to the first point, with each vector as big-endian floats in
   /// the order (Z, Y, −X). The first state contributes only its outgoing handle. The last
   /// contributes its incoming handle, point, roll and flags, followed by padding.
   /// </summary>
   private void WriteElementPoints( ref BinaryWriter writer, ref List<SimulationState> states, bool isActive, bool isLocked, bool useOffset ) {
      int count = states.Count;
      if (count <= 1) {
         return;
      }
      // The origin is subtracted from every point, so the first point is at zero and only its
      // handle is needed.
      Vector3D origin = useOffset ? states[0].Position : states[0].Velocity;
      Vector3D outHandle = states[0].Stiffness * states[0].Direction;
      writer.Write( this.ToBigEndian( (float)outHandle.Z ) );
      writer.Write( this.ToBigEndian( (float)outHandle.Y ) );
      writer.Write( this.ToBigEndian( -(float)outHandle.X ) );
      // Each interior record is 50 bytes: 12 for the incoming handle, 12 for the point, 4 for the
      // negated roll, 2 flag bytes, 8 skipped bytes and 12 for the outgoing handle.
      for (int i = 1; i < count - 1; i++) {
         Vector3D point = useOffset ? (states[i].Position - origin) : (states[i].Velocity - origin);
         Vector3D inHandle = point - states[i].Direction * states[i].Mass;
         Vector3D nextHandle = point + states[i].Direction * states[i].Stiffness;
         writer.Write( this.ToBigEndian( (float)inHandle.Z ) );
         writer.Write( this.ToBigEndian( (float)inHandle.Y ) );
         writer.Write( this.ToBigEndian( -(float)inHandle.X ) );
         writer.Write( this.ToBigEndian( (float)point.Z ) );
         writer.Write( this.ToBigEndian( (float)point.Y ) );
         writer.Write( this.ToBigEndian( -(float)point.X ) );
         writer.Write( this.ToBigEndian( -(float)states[i].Damping ) );
         if (isActive) {
            writer.Write( (byte)255 );
         }
         else {
            writer.Write( (byte)0 );
         }
         if (isLocked) {
            writer.Write( (byte)255 );
         }
         else {
            writer.Write( (byte)0 );
         }
         // Moving the position only skips bytes; the write that follows puts the skipped bytes
         // inside the file.
         writer.BaseStream.Position += 8L;
         writer.Write( this.ToBigEndian( (float)nextHandle.Z ) );
         writer.Write( this.ToBigEndian( (float)nextHandle.Y ) );
         writer.Write( this.ToBigEndian( -(float)nextHandle.X ) );
      }
      // The last state has no outgoing handle, so its record stops after the flags.
      Vector3D lastPoint = useOffset ? (states[count - 1].Position - origin) : (states[count - 1].Velocity - origin);
      Vector3D lastHandle = lastPoint - states[count - 1].Direction * states[count - 1].Mass;
      writer.Write( this.ToBigEndian( (float)lastHandle.Z ) );
      writer.Write( this.ToBigEndian( (float)lastHandle.Y ) );
      writer.Write( this.ToBigEndian( -(float)lastHandle.X ) );
      writer.Write( this.ToBigEndian( (float)lastPoint.Z ) );
      writer.Write( this.ToBigEndian( (float)lastPoint.Y ) );
      writer.Write( this.ToBigEndian( -(float)lastPoint.X ) );
      writer.Write( this.ToBigEndian( -(float)states[count - 1].Damping ) );
      if (isActive) {
         writer.Write( (byte)255 );
      }
      else {
         writer.Write( (byte)0 );
      }
      if (isLocked) {
         writer.Write( (byte)255 );
      }
      else {
         writer.Write( (byte)0 );
      }
      // The trailing zero byte comes after 75 skipped bytes, so the file ends after that gap.
      writer.BaseStream.Position += 75L;
      writer.Write( (byte)0 );
   }
   /// <summary>
   /// Builds a quaternion from yaw, pitch and roll by the half-angle product formula, with the roll
   /// sine and the final W negated. q and −q are the same rotation, but the sign chosen matters to
   /// AlignQuaternionSigns and to smoothing.
   /// </summary>
   private Quaternion EulerToQuaternion( double yaw, double pitch, double roll ) {
      double cosYaw = Math.Cos( 0.5 * yaw );
      double cosPitch = Math.Cos( 0.5 * pitch );
      double cosRoll = Math.Cos( 0.5 * roll );
      double sinYaw = Math.Sin( 0.5 * yaw );
      double sinPitch = Math.Sin( 0.5 * pitch );
      double sinRoll = -Math.Sin( 0.5 * roll );
      double w = cosRoll * cosPitch * cosYaw - sinRoll * sinPitch * sinYaw;
      double x = cosRoll * sinPitch * sinYaw + cosPitch * cosYaw * sinRoll;
      double y = cosRoll * cosPitch * sinYaw + sinRoll * cosYaw * sinPitch;
      double z = cosRoll * cosYaw * sinPitch - sinRoll * cosPitch * sinYaw;
      return new Quaternion( x, y, z, -w );
   }
   /// <summary>
   /// Reads yaw, pitch and roll back from a quaternion for fixed-orientation samples; pitch comes
   /// from Asin, so it lies between −π/2 and π/2.
   /// </summary>
   private void QuaternionToEuler( Quaternion rotation, out double yaw, out double pitch, out double roll ) {
      pitch = Math.Asin( 2.0 * (rotation.X * rotation.Y - rotation.W * rotation.Z) );
      yaw = Math.Atan2( 2.0 * (-rotation.X * rotation.Z - rotation.W * rotation.Y), rotation.X * rotation.X + rotation.W * rotation.W - rotation.Z * rotation.Z - rotation.Y * rotation.Y );
      roll = Math.Atan2( -2.0 * rotation.Y * rotation.Z - 2.0 * rotation.W * rotation.X, 1.0 - 2.0 * rotation.Z * rotation.Z - 2.0 * rotation.X * rotation.X );
   }
   /// <summary>
   /// Makes consecutive orientations lie in the same hemisphere by negating runs that start with a
   /// sign jump. A dot product below −0.75 with the already adjusted previous state starts a run.
   /// One above 0.75 ends it, when the raw value already agrees.
   /// </summary>
   private void AlignQuaternionSigns( ref List<SimulationState> states ) {
      int count = states.Count;
      bool flipped = false;
      for (int i = 1; i < count; i++) {
         Quaternion current = states[i].Orientation;
         Quaternion previous = states[i - 1].Orientation;
         double dot = current.X * previous.X + current.Y * previous.Y + current.Z * previous.Z + current.W * previous.W;
         // Example: orientations a, −a, −a, a. At 1 the dot is −1, so negation starts and gives a.
         // At 2, −a against a gives −1, so negation continues and gives a. At 3, a against a gives
         // 1, so negation stops. The result is a, a, a, a.
         if (dot < -0.75 && !flipped) {
            flipped = true;
         }
         else if (dot > 0.75 && flipped) {
            flipped = false;
         }
         if (flipped) {
            states[i].Orientation.X = -states[i].Orientation.X;
            states[i].Orientation.Y = -states[i].Orientation.Y;
            states[i].Orientation.Z = -states[i].Orientation.Z;
            states[i].Orientation.W = -states[i].Orientation.W;
         }
      }
   }
}
