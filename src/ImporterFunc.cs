/// <summary>
/// Converts an input value read from JSON into another value; the generic form fixes both types.
/// </summary>
internal delegate object ImporterFunc (object input);
public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
