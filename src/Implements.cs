using System;
using strange.extensions.injector.api;

/// <summary>
/// Confirm a class to strange.extensions.injector.impl.InjectionBinder.
/// Warning: This is currently "experimental", which means it exists to meet
/// a specific need, but you should only use it if you really understand what
/// Strange is doing to bind your class automagically.
/// </summary>
/// <example>
/// [Implements]
/// class SomeClass
/// { }
/// 
/// or the longer version:
/// 
/// [Implements (InjectionBindingScope.CROSS_CONTEXT, 4)]
/// class SomeOtherClass
/// { }
/// </example>
[AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
public class Implements : System.Attribute
{
	public Implements ()
	{
	}

	public Implements (InjectionBindingScope scope)
	{
		Scope = scope;
	}

	public Implements (Type t, InjectionBindingScope scope = InjectionBindingScope.SINGLE_CONTEXT)
	{
		DefaultInterface = t;
		Scope = scope;
	}

	public Implements (InjectionBindingScope scope, object name)
	{
		Scope = scope;
		Name = name;
	}

	public Implements (Type t, InjectionBindingScope scope, object name)
	{
		DefaultInterface = t;
		Name = name;
		Scope = scope;
	}

	public object Name {
		get;
		set;	
	}

	public Type DefaultInterface {
		get;
		set;
	}

	public InjectionBindingScope Scope {
		get;
		set;
	}
}

[AttributeUsage(System.AttributeTargets.Interface, AllowMultiple = false)]
public class ImplementedBy : System.Attribute
{
	public ImplementedBy (Type t, InjectionBindingScope scope = InjectionBindingScope.SINGLE_CONTEXT)
	{
		DefaultType = t;
		Scope = scope;
	}

	public Type DefaultType {
		get;
		set;
	}

	public InjectionBindingScope Scope {
		get;
		set;
	}
}
