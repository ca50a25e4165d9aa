/*
 * Class attribute giving a component's order either as a number or relative to another component
 * type; each constructor sets orderType to say which field holds the value.
 */
using System;

[AttributeUsage(AttributeTargets.Class)]
public class ComponentOrderAttribute : Attribute
{
	public enum OrderType
	{
		Type,
		Number,
	}

	public uint order;
	public Type	type;
	public OrderType orderType = OrderType.Number;

	public ComponentOrderAttribute(uint order)
	{
		this.order = order;
		this.orderType = OrderType.Number;
	}

	public ComponentOrderAttribute(Type type)
	{
		this.type = type;
		this.orderType = OrderType.Type;
	}
}
