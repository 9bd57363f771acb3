/*
 * Uses the capturable-object chase unchanged and adds no members of its own.
 */
using UnityEngine;

public class PG_TakeGrail : PG_TakeCapturableObject {
}
