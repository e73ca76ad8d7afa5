/*
 * Four handler signatures for layer actions (select, delete, move up, move down), each receiving
 * the raising LayerControl as sender.
 */
using System;
using System.Windows.Forms;
using DrawingBoard;

namespace Mappingboard
{
    public delegate void LayerSelected(LayerControl sender, EventArgs e);
    public delegate void DeleteLayer(LayerControl sender, EventArgs e);
    public delegate void MoveUp(LayerControl sender, EventArgs e);
    public delegate void MoveDown(LayerControl sender, EventArgs e);
}
