using System;

namespace minermoleGUIcs
{
    /// <summary>
    /// The index served as a read-only drive.
    /// Placeholder: the [drive] issue gives it its behaviour.
    /// </summary>
    class minermoleFSmain
    {
        public bool Mounted { get { throw new NotImplementedException(); } }
        public void Mount(char drive) { throw new NotImplementedException(); }
        public void UnMount() { throw new NotImplementedException(); }
    }
}
