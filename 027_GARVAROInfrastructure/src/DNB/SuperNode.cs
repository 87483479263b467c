using DevComponents.AdvTree;

namespace GARVARO.Infrastructure.DNB{
/// <summary>
/// A Node that supports checked events
/// </summary>
public class SuperNode : Node
{
    public new event System.EventHandler<Cell> CheckedChanged;
    private bool _isPreCheck = false;
    private bool _enableCheckedEvent = false;
    //Whether to throw checked event
    //Check events will be thrown at a change of state, set EnableCheckedEvent = false before load
    public bool EnableCheckedEvent {
        get{ return _enableCheckedEvent; }
        set{ _enableCheckedEvent = value; }
    }
    
    protected override void OnBeforeCellCheck(Cell cell, AdvTreeCellBeforeCheckEventArgs e)
    {
        if (EnableCheckedEvent) {
            // The flag stays set only while handlers run, so IsEffectiveChecked called from a
            // handler reports the state the cell is about to take rather than the old one.
            _isPreCheck = true;
            if (e.Cell.Checked != (e.NewCheckState == System.Windows.Forms.CheckState.Checked))
                CheckedChanged?.Invoke(this, cell);
            _isPreCheck = false;
        }
    }
    
    /// <returns>Whether the state of the node will be checked (including the preparation state)</returns>
    public bool IsEffectiveChecked() {
        if (_isPreCheck == false) 
            return this.Checked; 
        // During the before-check event Checked still holds the old value, so the pending state is
        // its inverse.
        return this.Checked == false;
    }
}
}
