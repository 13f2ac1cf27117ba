/*
 * Textures for one eye set: centre and four gaze directions, plus three expressions.
 */
using System;
using UnityEngine;

[Serializable]
public class EyeTextureGroup
{
    public Texture _center;
    public Texture _up;
    public Texture _down;
    public Texture _left;
    public Texture _right;
    public Texture _hurt;
    public Texture _happy;
    public Texture _pissed;
}
