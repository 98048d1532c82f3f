/*
 * Delegate shape for a parameterless factory that returns an IJsonWrapper.
 */
using LitJson;
public delegate IJsonWrapper WrapperFactory();
