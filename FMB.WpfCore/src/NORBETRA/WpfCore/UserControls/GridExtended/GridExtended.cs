/*
 * A Grid subclass that declares no members, so it behaves as a plain Grid.
 */
using System.Windows.Controls;

namespace NORBETRA.WpfCore.UserControls.GridExtended;

public class GridExtended : Grid
{
}
