/*
 * A poolable Node type for the finish line, with no behaviour of its own.
 */
using UnityEngine;
using Telretor.Entities;
using Telretor;

public class FinishLine : Node, IPoolable
{
}
