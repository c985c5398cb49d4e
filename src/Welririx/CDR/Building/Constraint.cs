using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Building
{
    public interface IConstraint : IComponent
    {
        CDRConstraintsEnum Setting { get; }
        Result Clear();
    }

    /// <summary>How one field of an application shows while the application is at a milestone (process state).</summary>
    [Table("BLDGCONSTRAINT", "CONSTRAINTKEY")]
    public class Constraint : BusinessComponent, IConstraint
    {
        [Column("CONSTRAINTKEY")] public int ConstraintKey { get; set; }
        [Column("CONTROLTYPE")] public int ConstraintControlType { get; set; }
        [Reference("PROCESSSTATEKEY")] public ProcessState Milestone { get; set; }
        [Column("SETTING")] public CDRConstraintsEnum Setting { get; set; }
    }

    /// <summary>A step of an application's workflow.</summary>
    [Table("PROCESSSTATE", "PROCESSSTATEKEY")]
    public class ProcessState : BusinessComponent
    {
        [Column("PROCESSSTATEKEY")] public int ProcessStateKey { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
    }
}
