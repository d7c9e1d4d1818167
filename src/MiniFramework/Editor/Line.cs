/*
 * EntityLogic subclass with no added fields; it inherits Id, n, t and act unchanged.
 */
using MiniFramework;

namespace MiniFramework.Editor
{
    public class Line : EntityLogic
    {

    }
}
