using System;

/// <summary>
/// Attribute identifying an IMediator class this class desires to use in lieu of
/// the default.
/// </summary>
/// <example>
/// [MediatedBy(SomeRebindingMediator)]
/// class SomeView : View
/// { }
/// </example>
[AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
public class MediatedBy : System.Attribute
{
	public MediatedBy (Type t)
	{
		MediatorType = t;
	}

	public Type  MediatorType { get; set; }
}
