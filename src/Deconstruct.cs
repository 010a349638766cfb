using System;

/// <summary>
/// An optional annotation appended to a method declaration,
/// that will be called at the destruction of the object.
/// This attribute is not currently honored, as the
/// system has no way of recognizing destructor calls.
/// </summary>
[AttributeUsage(System.AttributeTargets.Method, AllowMultiple = false)]
public class Deconstruct : System.Attribute
{
	public Deconstruct ()
	{
	}
}
