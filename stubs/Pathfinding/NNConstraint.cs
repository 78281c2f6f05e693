// Stand-in for Pathfinding.NNConstraint: which node AstarPath.GetNearest may answer. The stand-in
// graph has one node per point, so a node that fails the constraint gives no node (it does not look
// further); constrainDistance has no effect. Default asks for a walkable node; None asks nothing.
namespace Pathfinding
{
    public class NNConstraint
    {
        public bool constrainDistance;
        public bool constrainWalkability;
        public bool walkable = true;
        public bool constrainArea;
        public int area = -1;

        public static NNConstraint Default
        {
            get
            {
                NNConstraint constraint = new NNConstraint();
                constraint.constrainDistance = true;
                constraint.constrainWalkability = true;
                return constraint;
            }
        }

        public static NNConstraint None
        {
            get { return new NNConstraint(); }
        }
    }
}
