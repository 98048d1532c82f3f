/*
 * Callback shapes that write an object, untyped or typed, to a JsonWriter.
 */
using LitJson;
internal delegate void ExporterFunc (object obj, JsonWriter writer);
public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
