/*
 * Base for gameplay items, with empty Start, board-ready and Update hooks to override.
 */
using UnityEngine;

public class GameItem
{
    public GameItem() { }

    public virtual void Start() { }
    public virtual void GameBoardInitalized() { }
    public virtual void Update() { }
}
