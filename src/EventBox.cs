/*
 * A UnityEvent that passes one BoxInfo to its listeners.
 */
using UnityEngine.Events;

public class EventBox : UnityEvent<BoxInfo>
{
}
