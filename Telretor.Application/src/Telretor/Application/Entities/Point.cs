/*
 * A poolable Element with no behaviour of its own; all its logic is inherited.
 */
using UnityEngine;
using DG.Tweening;
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class Point : Element, IPoolable
    {

    }
}
