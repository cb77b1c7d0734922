using System;

namespace YaUnd.EventArgs
{
    /// <summary>
    /// Provides information about changes to the undo and redo stack sizes.
    /// </summary>
    public class StackChangeEventArgs
    {
        /// <summary>
        /// Gets the size of the undo stack.
        /// </summary>
        public int UndoStackSize { get; }

        /// <summary>
        /// Gets the size of the redo stack.
        /// </summary>
        public int RedoStackSize { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="StackChangeEventArgs"/> class.
        /// </summary>
        /// <param name="undoSize">The size of the undo stack.</param>
        /// <param name="redoSize">The size of the redo stack.</param>
        public StackChangeEventArgs(int undoSize, int redoSize)
        {
            // Both sizes are captured once at construction; the get-only properties keep this
            // snapshot even if the stacks change later.
            UndoStackSize = undoSize;
            RedoStackSize = redoSize;
        }
    }
}
