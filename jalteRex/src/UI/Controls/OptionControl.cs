/*
 * A user control with one localized check box, whose state callers read through UseWatch.
 */
using jalteRex.Resources;

using System;
using System.Windows.Forms;

namespace jalteRex.UI.Controls
{
  internal partial class OptionControl : UserControl
  {
    public OptionControl()
    {
      InitializeComponent();
      SetLabelTexts();
    }


    public Boolean UseWatch
    {
      get { return cbWatch.Checked; }
    }

    private void SetLabelTexts()
    {
      gbWatch.Text = UILabels.OptionTitle;
      cbWatch.Text = UILabels.LabelWatch;
    }
  }
}
