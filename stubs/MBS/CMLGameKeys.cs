// Stand-in for the MBS CML plug-in's game-keys store: a CML document addressed as node type + field,
// with a cursor (Node) on the node last found by PositionAtFirstNodeOfType.
using System.Globalization;
using MBS;

public class CMLGameKeys : CML
{
	public cmlData Node;

	public bool PositionAtFirstNodeOfType(string type)
	{
		cmlData n = GetFirstNodeOfType(type);
		if (n != null) Node = n;
		return n != null;
	}

	cmlData Make(string node)
	{
		cmlData n = GetFirstNodeOfType(node);
		if (n == null)
		{
			AddNode(node, string.Empty);
			n = this[Count - 1];
		}
		return n;
	}

	double Number(string node, string field)
	{
		cmlData n = GetFirstNodeOfType(node);
		return n == null ? 0 : n.Number(field);
	}

	public string Value(string node, string field)
	{
		cmlData n = GetFirstNodeOfType(node);
		return n == null ? string.Empty : n.String(field);
	}
	public int Valuei(string node, string field) { return (int)Number(node, field); }
	public float Valuef(string node, string field) { return (float)Number(node, field); }
	public long Valuel(string node, string field) { return (long)Number(node, field); }

	public void Set(string node, string value, string field) { Make(node).Set(field, value); }
	public void Seti(string node, int value, string field) { Set(node, value.ToString(CultureInfo.InvariantCulture), field); }
	public void Setf(string node, float value, string field) { Set(node, value.ToString(CultureInfo.InvariantCulture), field); }
	public void Setl(string node, long value, string field) { Set(node, value.ToString(CultureInfo.InvariantCulture), field); }

	// true while the new amount is above zero
	public bool Add(string node, float amount, string field)
	{
		double v = Number(node, field) + amount;
		Set(node, v.ToString(CultureInfo.InvariantCulture), field);
		return v > 0;
	}

	public bool DoesHave(string node, float amount, string field) { return Number(node, field) >= amount; }

	public void Remove(string node) { nodes.Remove(GetFirstNodeOfType(node)); }
}
