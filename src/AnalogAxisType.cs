/// <summary>
/// Four axis sources stored in one byte, from Axis_Mouse (0) to Axis_Misc (3).
/// </summary>
public enum AnalogAxisType : byte { Axis_Mouse, Axis_Xbox, Axis_Playstation, Axis_Misc }
