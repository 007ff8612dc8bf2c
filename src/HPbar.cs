/*
 * Adds no members, so it behaves exactly like FollowObject and tracks a target plus offset each
 * LateUpdate.
 */
using UnityEngine;

public class HPbar : FollowObject {
}
