/*
 * The designer's global object state: table editors open only while it is Ready.
 */
namespace SharcDesigner
{
    public static class Flags
    {
        public enum ObjectStates
        {
            Ready,
            Busy,
        }

        public static ObjectStates ObjectState = ObjectStates.Ready;
    }
}
