namespace Shell
{
    /// <summary>
    /// The project the computer selection form edits: it reads and sets the name of the first
    /// target computer.
    /// </summary>
    public class ja
    {
        public static velnotec.SpeedTrace.Migration.TraceOutputV1_1.Project ProjectContext;
    }
}
