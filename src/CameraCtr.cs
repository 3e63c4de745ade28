/*
 * Tweens the camera between a default position facing a start or menu target, and hands it to the
 * follow camera aimed at the player.
 */
using UnityEngine;
using DG.Tweening;

public class CameraCtr : SingletonMonoBehaviour<CameraCtr>
{
  public GameObject menuLookTarget;
  public GameObject startLookTarget;
  public FollowCamera followCamera;
  public Transform defaultCameraPos;
  public bool dungeonLookMode;

  Vector3 offset;

  void Start()
  {
    // Outside dungeon look mode the camera snaps to the start view without tweening.
    if (!dungeonLookMode) {
      transform.position = defaultCameraPos.position;
      transform.LookAt(startLookTarget.transform);
    }
  }

  public void LookStart()
  {
    transform.DOMove(defaultCameraPos.position, 2f);
    transform.DOLookAt(startLookTarget.transform.position, 3f);
  }

  public void LookMenu()
  {
    transform.DOMove(defaultCameraPos.position, 2f);
    transform.DOLookAt(menuLookTarget.transform.position, 3f);
  }

  public void LookPlayer()
  {
    var p = DungeonMgr.Instance.mapGenerator.GetPlayer;
    var sequence = DOTween.Sequence();
    sequence.Append(transform.DOLookAt(p.transform.position, 3f));
    // The follow target is set only after the 3-second turn completes.
    sequence.AppendCallback(() => followCamera.target = p.transform);
  }
}
