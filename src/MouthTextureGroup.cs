/*
 * Textures for one mouth set: closed, open and three expressions.
 */
using System;
using UnityEngine;

[Serializable]
public class MouthTextureGroup
{
    public Texture _closed;
    public Texture _open;
    public Texture _hurt;
    public Texture _happy;
    public Texture _pissed;
}
