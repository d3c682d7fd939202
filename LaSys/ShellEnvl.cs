using System.Collections.Generic;

namespace LaSys
{
    /// <summary>
    /// The envelopes that skin a control mesh.
    /// </summary>
    public class ShellEnvl : List<EnvlNode>
    {
    }
}
