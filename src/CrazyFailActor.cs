/*
 * Plays the failure sequence in chained steps while a block popup stops input. All map blocks
 * sink, the map holder switches to the current stage, and the blocks rise again. The character
 * then reappears and drops from FALL_HEIGHT above its position. Each step starts from the previous
 * step's callback or a timed coroutine, and the final step closes the block popup and calls the
 * onEnd given to Play.
 */
using UnityEngine;
using System.Collections;

public class CrazyFailActor : MonoBehaviour
{
    private CharacterOnCrazyMap character;
    private CrazyMapBlockMover crazyMapBlockMover;
    private readonly float FALL_DURATION = 0.35f;
    private readonly float FALL_HEIGHT = 2f;
    
    private System.Action onEnd = () => {};

    public void Play(CharacterOnCrazyMap _character, CrazyMapBlockMover _crazyMapBlockMover, System.Action _onEnd)
    {
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        
        character = _character;
        crazyMapBlockMover = _crazyMapBlockMover;
        onEnd = _onEnd;

        PlayStep_1();
    }
    
    private void PlayStep_1()
    {
        crazyMapBlockMover.MoveDownAll(() => {
            PlayStep_2();
        });
    }
    
    private void PlayStep_2()
    {
        MapHolderManagerBase<CrazyMapHolderManager>.instance.SetHolder(G.LOBBY_CRA.stage.id);

        // The rise starts 0.1 s after the holder change, and step 3 starts at 0.5 s whether or not
        // the rise has finished.
        StartCoroutine(DoAfterDelay(() => {
            crazyMapBlockMover.MoveUpAll(() => {
            });
        }, 0.1f));

        StartCoroutine(DoAfterDelay(() => {
            PlayStep_3();
        }, 0.5f));
    }

    private void PlayStep_3()
    {
        character.Show();
        
        Vector3 to = character.GetCharacterPos();
        Vector3 from = new Vector3(to.x, to.y + FALL_HEIGHT, to.z);
        
        character.Fall(from, to, FALL_DURATION, () => {
            PlayStep_Final();
        });
    }

    private void PlayStep_Final()
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        
        onEnd();
    }
    
    private IEnumerator DoAfterDelay(System.Action _do, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }
}
