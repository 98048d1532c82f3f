/// <summary>
/// Internal set of five named cases, numbered zero to four in declaration order.
/// </summary>
internal enum Condition
{
    InArray,
    InObject,
    NotAProperty,
    Property,
    Value
}
