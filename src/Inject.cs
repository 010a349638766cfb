using System;

/// <summary>
/// An annotation appended to a setter.
/// </summary>
[AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false)]
public class Inject : System.Attribute
{
	public Inject ()
	{
	}

	public Inject (object n)
	{
		name = n;
	}

	public object name { get; set; }
}
