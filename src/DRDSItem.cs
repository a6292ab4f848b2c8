/*
 * Drop chance grows by the increment factor before each evaluation and returns to the
 * first-captured probability once the item is hit.
 */
using System;

public class DRDSItem : RDSItem
{

    double originalProbability;
    double increment = 1;

    // The increment factor does not have to be > 1
    public DRDSItem(string name, double increment = 1) : base(name)
    {
        this.increment = increment;
    }


    public override void OnRDSPreResultEvaluation(EventArgs e)
    {
        if (originalProbability <= 0)
        {
            originalProbability = this.rdsProbability;
        }

        // For example, 0.1 with increment 2 becomes 0.2, then 0.4.
        rdsProbability *= increment;

    }

    public override void OnRDSHit(EventArgs e)
    {
        rdsProbability = originalProbability;
    }
}
