/*
 * Draws a map entity through its own hidden GameObject, placed two units above its position.
 */
using UnityEngine;

public class RedDot : MapEntity
{
    public RedDot()
    {

    }
    public override void Awake()
    {
        base.Awake();
        this.renderer.enabled = false;
        mData.mGraphic = this.gameObject;
        Offset = new Vector3(0.0f, 2.0f, 0.0f);
    }
}
