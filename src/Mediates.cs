using System;

/// <summary>
/// Attribute identifying an IView class this class will mediate.
/// </summary>
/// <example>
/// //There is no need to use this Attribute if mediating concrete View classes.
/// [Mediates(SomeViewInterface)]
/// class SomeMediator : Mediator
/// { }
/// </example>
[AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false)]
public class Mediates : System.Attribute
{
	public Mediates (Type t)
	{
		ViewType = t;
	}

	public Type  ViewType { get; set; }
}
