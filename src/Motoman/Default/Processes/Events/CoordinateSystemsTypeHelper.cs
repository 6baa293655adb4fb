/*
 * Maps each CoordinateSystemsType value to a two-letter robot code for ShiftOn and ShiftOff, which
 * call it only when the type is not Undefined; Undefined yields an empty string.
 */
namespace Raltevio.Processor.Motoman.Default.Processes.Events
{
    public static class CoordinateSystemsTypeHelper
    {
        public static string ToRobotCodeString(this CoordinateSystemsType coordinateSystemsType)
        {
            switch (coordinateSystemsType)
            {
                case CoordinateSystemsType.Undefined:
                    return string.Empty;
                case CoordinateSystemsType.BaseFrame:
                    return "BF";
                case CoordinateSystemsType.ToolFrame:
                    return "TF";
                case CoordinateSystemsType.UserFrame:
                    return "UF";
                case CoordinateSystemsType.TravelingAxis:
                    return "BP";
                case CoordinateSystemsType.ExternalAxis:
                    return "EX";
                // Catches values cast from integers outside the listed members, so the method
                // returns an empty string instead of throwing.
                default:
                    return string.Empty;
            }
        }
    }
}
