using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks the player along a path of cells, one cell after another over scaled time, facing each
/// next cell, with footsteps and the run motion while it goes.
/// </summary>
public class Movable : MonoBehaviour
{
  // Cells per second.
  public float speed = 3f;

  Coroutine walking;

  /// <summary>
  /// A new path replaces the one being walked; the path runs from the current cell to the goal.
  /// </summary>
  public void SetWaypoints(List<Vector2> path)
  {
    Stop();
    walking = StartCoroutine(Walk(path));
  }

  IEnumerator Walk(List<Vector2> path)
  {
    SingletonMonoBehaviour<SoundMgr>.Instance.PlayWalk();
    Motion("Run");
    foreach (var p in path) {
      var to = new Vector3(p.x, transform.position.y, p.y);
      if (transform.position != to) {
        transform.LookAt(to);
      }
      while (transform.position != to) {
        transform.position = Vector3.MoveTowards(transform.position, to, speed * Time.deltaTime);
        yield return null;
      }
    }
    walking = null;
    Halt();
  }

  public void Stop()
  {
    if (walking == null) {
      return;
    }
    StopCoroutine(walking);
    walking = null;
    Halt();
  }

  void Halt()
  {
    SingletonMonoBehaviour<SoundMgr>.Instance.StopWalk();
    Motion("Idle");
  }

  void Motion(string state)
  {
    GetComponentInChildren<Animator>().Play(state);
  }

  /// <summary>
  /// The light is the one MapGenerator puts under the player, which is still hidden then.
  /// </summary>
  public void SetLightRange(float range)
  {
    GetComponentInChildren<Light>(true).range = range;
  }
}
