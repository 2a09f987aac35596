/*
 * Holds a solver's sample count, time, time step, Material and position, velocity and force
 * arrays, null until assigned; ValueChangedEventArgs carries one double out through GetValue.
 */
using System;

sealed class SolverState
{
    internal int SampleCount;
    internal double Time;
    internal double TimeStep;
    internal Material State;
    internal double[] Positions;
    internal double[] Velocities;
    internal double[] Forces;
    public SolverState()
    {
    }
}

// event handler class
public sealed class ValueChangedEventArgs : EventArgs
{
    double m_time;

    public ValueChangedEventArgs(double dt)
    {
        m_time = dt;
    }

    public double GetValue()
    {
        return m_time;
    }
}
