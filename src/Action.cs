/*
 * Records one change for the scene to apply: its ActionType and the Figure it concerns.
 */
using System;

public class Action
{
    public ActionType Type;
    public Figure Figure;
    public Action(ActionType type, Figure figure)
    {
        this.Type = type;
        this.Figure = figure;
    }
}
