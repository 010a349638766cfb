using System;

/// <summary>
/// Attribute to mark a method that should be called when the tagged object
/// is first injected.
/// </summary>
[AttributeUsage(System.AttributeTargets.Method, AllowMultiple = false)]
public class PostConstruct : System.Attribute
{
	public PostConstruct ()
	{
	}

	public PostConstruct (int p)
	{
		priority = p;
	}

	public int priority { get; set; }
}
