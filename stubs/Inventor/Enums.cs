// Stand-in for Autodesk Inventor's enumerations (Autodesk.Inventor.Interop, namespace Inventor).
// The surface and curve types keep Inventor's numbers.
namespace Inventor
{
    /// <summary>
    /// Only part, assembly and unknown documents exist here; Inventor's enumeration also has
    /// drawing, presentation and other document types.
    /// </summary>
    public enum DocumentTypeEnum { kUnknownDocumentObject = 12289, kPartDocumentObject = 12290, kAssemblyDocumentObject = 12291 }
    public enum EventTimingEnum { kBefore = 18689, kAfter = 18690, kAbort = 18691 }
    public enum HandlingCodeEnum { kEventNotHandled = 22529, kEventHandled = 22530, kEventCanceled = 22531 }
    public enum EnvironmentStateEnum { kActivateEnvironmentState = 25089, kSuspendEnvironmentState, kResumeEnvironmentState, kTerminateEnvironmentState }
    public enum SelectionDeviceEnum { kGraphicsWindowSelection = 61441, kBrowserSelection = 61442 }
    public enum CommandTypesEnum { kShapeEditCmdType = 1, kQueryOnlyCmdType = 2, kFilePropertyEditCmdType = 4, kUpdateWithReferencesCmdType = 8, kNonShapeEditCmdType = 16 }
    public enum ButtonDisplayEnum { kDisplayTextInLearningMode = 17665, kAlwaysDisplayText, kNoTextWithIcon }
    public enum CommandBarTypeEnum { kRegularCommandBar = 25601, kPopUpCommandBar }
    public enum ValueTypeEnum { kIntegerType = 100354, kDoubleType = 100355, kStringType = 100356, kByteArrayType = 100357 }
    public enum DragStateEnum { kDragStateDragHandlerSelection = 71681, kDragStateOnDrag }
    public enum ShiftStateEnum { kShiftStateNone = 0 }
    public enum SurfaceTypeEnum { kUnknownSurface = 0, kPlaneSurface = 5890, kCylinderSurface = 5891, kConeSurface = 5893, kSphereSurface = 5896 }
    public enum CurveTypeEnum { kUnknownCurve = 0, kLineCurve = 5122, kCircleCurve = 5124 }
    /// <summary>
    /// Only a few constraint and curve members exist here, while Inventor's ObjectTypeEnum has
    /// hundreds of members.
    /// </summary>
    public enum ObjectTypeEnum
    {
        kAssemblyConstraintObject = 100000,
        kMateConstraintObject,
        kFlushConstraintObject,
        kAngleConstraintObject,
        kInsertConstraintObject,
        kCircleObject,
        kArc3dObject,
        kLineSegmentObject
    }
}
