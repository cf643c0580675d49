// Platzhalter für die TreeViewAdv-Steuerelementbibliothek (Aga.Controls), die keine Paketquelle hier anbietet.
// Das aufrufende Programm hält in FileValues.Nodes die Knoten seiner Baumansicht; kein Member davon wird aufgerufen.
namespace Aga.Controls.Tree
{
    public class Node
    {
    }
}
