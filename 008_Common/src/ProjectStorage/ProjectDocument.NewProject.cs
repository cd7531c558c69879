namespace ProjectStorage
{
    using velnotec.SpeedTrace.Migration;
    using velnotec.SpeedTrace.Migration.TraceOutputV1_1;

    public partial class ProjectDocument
    {
        /// <summary>
        /// A new project (fresh GUID, current schema and product version) with one target
        /// computer holding one target process whose start trigger exists, for the defaults set
        /// by InitializeDefaults.
        /// </summary>
        private Project l()
        {
            Project project = ProjectMigration.emptyObject();
            ProjectTargetComputerTargetProcess process = new ProjectTargetComputerTargetProcess();
            process.Trigger = new ProjectTargetComputerTargetProcessTrigger();
            process.Trigger.Start = new ProjectTargetComputerTargetProcessTriggerStart();
            ProjectTargetComputer computer = new ProjectTargetComputer();
            computer.TargetProcess = new ProjectTargetComputerTargetProcess[] { process };
            project.TargetComputer = new ProjectTargetComputer[] { computer };
            return project;
        }
    }
}
