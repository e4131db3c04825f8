using System.Collections.Generic;

/// <summary>
/// A map of limited size that drops the least recently used entry when full.
/// </summary>
public class LRUCache<K, V>
{
	private readonly int capacity;
	private readonly Dictionary<K, LinkedListNode<KeyValuePair<K, V>>> nodes = new Dictionary<K, LinkedListNode<KeyValuePair<K, V>>>();
	private readonly LinkedList<KeyValuePair<K, V>> order = new LinkedList<KeyValuePair<K, V>>();

	public LRUCache(int _capacity)
	{
		capacity = _capacity;
	}

	public bool Has(K _key)
	{
		return nodes.ContainsKey(_key);
	}

	public V this[K _key]
	{
		get
		{
			var node = nodes[_key];
			order.Remove(node);
			order.AddFirst(node);
			return node.Value.Value;
		}
	}

	/// <summary>
	/// Adds or replaces the entry and returns the value.
	/// </summary>
	public V Add(K _key, V _value)
	{
		LinkedListNode<KeyValuePair<K, V>> node;
		if (nodes.TryGetValue(_key, out node))
			order.Remove(node);
		else if (nodes.Count >= capacity)
		{
			nodes.Remove(order.Last.Value.Key);
			order.RemoveLast();
		}

		nodes[_key] = order.AddFirst(new KeyValuePair<K, V>(_key, _value));
		return _value;
	}
}
