using System;

/// <summary>
/// An annotation appended to a constructor,
/// to tell StrangeIoC this constructor should be run on creation.
/// </summary>
[AttributeUsage(System.AttributeTargets.Constructor, AllowMultiple = false)]
public class Construct : System.Attribute
{
	public Construct ()
	{
	}
}
