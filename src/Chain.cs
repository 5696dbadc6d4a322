using System.Collections.Generic;

/// <summary>
/// The group of pieces under a tap: the piece and every touching piece that burns with it, found
/// through their neighbours. A group of two or more burns as one move.
/// </summary>
public static class Chain
{
    public static List<CandyObject> chain = new List<CandyObject>();

    public static bool IsEmpty()
    {
        return chain == null || chain.Count == 0;
    }

    /// <summary>
    /// Empty when the piece itself cannot burn (caged, out of view, not a coloured block).
    /// </summary>
    public static List<CandyObject> CalculateComponent(CandyObject start)
    {
        var component = new List<CandyObject>();
        if (!Joins(start, start))
        {
            return component;
        }
        component.Add(start);
        for (int i = 0; i < component.Count; i++)
        {
            foreach (GameLogic.XY xy in GameLogic.Neighbours4)
            {
                CandyObject neighbour = component[i].GetNeighbour(xy.x, xy.y);
                if (neighbour != null && !component.Contains(neighbour) && Joins(neighbour, start))
                {
                    component.Add(neighbour);
                }
            }
        }
        return component;
    }

    private static bool Joins(CandyObject candy, CandyObject start)
    {
        return !candy.killed && !candy.needToKill && candy.CanBeActivated() && candy.CanBeActivated(start);
    }

    /// <summary>
    /// The chain burns when it holds the piece, has two or more pieces and all of them stand still;
    /// score is what the chain is estimated to bring.
    /// </summary>
    public static bool CanBurnChain(List<CandyObject> chain, CandyObject candy, out int score)
    {
        score = 0;
        if (chain == null || chain.Count < 2 || !chain.Contains(candy))
        {
            return false;
        }
        foreach (CandyObject c in chain)
        {
            if (c.killed || c.needToKill || !c.Ready)
            {
                return false;
            }
            score += c.GetObjectEstimatedScore();
        }
        return true;
    }

    /// <summary>
    /// Burns the current chain as one move if it can burn; the chain is emptied either way.
    /// </summary>
    public static bool CheckAndBurn(CandyObject candy)
    {
        List<CandyObject> burning = chain;
        chain = new List<CandyObject>();
        if (!CanBurnChain(burning, candy, out int score))
        {
            return false;
        }
        int x2count = burning.FindAll(c => c.IsX2()).Count;
        for (int i = 0; i < burning.Count; i++)
        {
            burning[i].Activate(burning.Count, BurnKind.Direct, i, x2count);
        }
        The.gameLogic.MakeMove();
        return true;
    }
}
