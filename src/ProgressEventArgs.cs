/*
 * Carries one progress value to event handlers; only this assembly can create it.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace SelvaTro
{
    public sealed class ProgressEventArgs : EventArgs
    {
        internal ProgressEventArgs(double progress)
        {
            Progress = progress;
        }

        public double Progress { get; }
    }
}
