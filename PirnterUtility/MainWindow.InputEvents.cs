/*
 * Handles the settings window's input events. Text and combo changes raise per-field change flags
 * held as static state in Config, and the clear methods reset those flags in groups. On focus
 * loss, numeric and Bluetooth fields are range-checked against limits that depend on the unit and
 * the DPI. Wi-Fi, Ethernet and sensor selections show, hide or enable the controls that go with
 * them, and further helpers select code-page and emulation entries from device values. Setting a
 * combo's SelectedIndex in code raises that combo's SelectionChanged when the index actually
 * changes, so handlers that set other combos trigger those combos' handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PirnterUtility.Models;
using PirnterUtility.Tool;
using System.Windows.Threading;
using System.IO.Ports;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using Microsoft.Win32;

namespace PirnterUtility
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
    /// <summary>
    /// Dispatches on the sender's x:Name, so a text box sharing this handler must keep one of these
    /// exact names; any other name is ignored. A matching name only raises its Config flag, and the
    /// flag stays true until clearGNFlag sets it back to false.
    /// </summary>
    private void GNTextbox_TextChanged(object sender, TextChangedEventArgs e)
    {
      switch (((TextBox) sender).Name)
      {
        case "LabelWidthTxt":
          Config.isLabelWidthChanged = true;
          break;
        case "LabelHeightTxt":
          Config.isLabelHeightChanged = true;
          break;
        case "GapDistanceTxt":
          Config.isGapDistanceChanged = true;
          break;
        case "GapOffsetTxt":
          Config.isGapOffsetChanged = true;
          break;
        case "BLineThicknessTxt":
          Config.isBlineThicknessChanged = true;
          break;
        case "BLineFeedLenTxt":
          Config.isBlineFeedLenChanged = true;
          break;
        case "ContinueOffsetTxt":
          Config.isContinueOffsetChanged = true;
          break;
        case "ReferenceXTxt":
          Config.isReferenceXChanged = true;
          break;
        case "ReferenceYTxt":
          Config.isReferenceYChanged = true;
          break;
        case "CutNumberTxt":
          Config.isCutNumberChanged = true;
          break;
      }
    }

    /// <summary>
    /// Uses the same name-based dispatch as GNTextbox_TextChanged, so renaming a combo in the
    /// markup silently stops it marking its flag.
    /// </summary>
    private void GNCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      switch (((ComboBox) sender).Name)
      {
        case "SpeedCom":
          Config.isSpeedChanged = true;
          break;
        case "DensityCom":
          Config.isDensityChanged = true;
          break;
        case "ThermalModeCom":
          Config.isThermalChanged = true;
          break;
        case "LabelTypeCom":
          Config.isLabelTypeChanged = true;
          break;
        case "DirectionCom":
          Config.isDirectionChanged = true;
          break;
        case "MirrorCom":
          Config.isMirrorChanged = true;
          break;
        case "DrawReverseCom":
          Config.isDrawReverseChanged = true;
          break;
        case "PostPrintActionCom":
          Config.isAfterPrintChanged = true;
          break;
        case "OnDemandCom":
          Config.isOnDemandChanged = true;
          break;
        case "CutActionCom":
          Config.isCutActionChanged = true;
          break;
        case "CutModeCom":
          Config.isCutModeChanged = true;
          break;
        case "BackAfterCut":
          Config.isBackAfterCutChanged = true;
          break;
        case "TypeCom":
          Config.isTypeComChanged = true;
          break;
        case "CoverCloseAutoFeedCom":
          Config.isCoverCloseAutoFeedComChanged = true;
          break;
        case "ReverseSensorCom":
          Config.isReverseSensorChanged = true;
          break;
      }
    }

    /// <summary>
    /// Validates only when focus leaves the box, not on each keystroke. It passes the window's
    /// current unitType so the limits are compared after the same conversion the typed value goes
    /// through.
    /// </summary>
    private void LimitChk_LostFocus(object sender, RoutedEventArgs e)
    {
      TextBox txt = (TextBox)sender;
      checkIfExceedLimit(txt, unitType);
    }

    /// <summary>
    /// Empty text is skipped entirely. For most fields the text is parsed and passed with unitType
    /// to UnitChange.OtherstoPixel, and the string it returns is parsed again into nowData, which
    /// is what the per-field limits test. On a breach the ExceedLimits resource is shown and the
    /// box is reset to a default text. Any parse failure inside the block lands in the catch
    /// instead.
    /// </summary>
    public void checkIfExceedLimit(TextBox txt, string unitType)
    {
      if (txt.Text != "")
      {
        try
        {
          double nowData = 0;
          // BlueNameTxt holds free text, so it skips the conversion and nowData stays 0. Every
          // other name, including the port and PIN boxes, goes through this numeric parse first,
          // so non-numeric text in them goes straight to the catch.
          if (txt.Name != "BlueNameTxt")
            nowData = double.Parse(UnitChange.OtherstoPixel(double.Parse(txt.Text), unitType));

          switch (txt.Name)
          {
            // The width ceiling depends on UnitChange.PrinterDPI: 864 at 203, 1320 at 300 and 2496
            // at 600. For example, at 300 a converted width of 1400 fails and the box becomes "1",
            // written in the user's current unit. Any other DPI value matches no case, so the
            // width is not range-checked.
            case "LabelWidthTxt":
              int printerDPI = UnitChange.PrinterDPI;
              switch (printerDPI)
              {
                case 203:
                  if (nowData < 1 || nowData > 864)
                  {
                    MessageBox.Show(this.FindResource("ExceedLimits") as string);
                    txt.Text = "1";
                  }
                  break;
                case 300:
                  if (nowData < 1 || nowData > 1320)
                  {
                    MessageBox.Show(this.FindResource("ExceedLimits") as string);
                    txt.Text = "1";
                  }
                  break;
                case 600:
                  if (nowData < 1 || nowData > 2496)
                  {
                    MessageBox.Show(this.FindResource("ExceedLimits") as string);
                    txt.Text = "1";
                  }
                  break;
              }
              break;
            // Height has a lower bound of 1 and no upper bound.
            case "LabelHeightTxt":
              if (nowData < 1)
              {
                MessageBox.Show(this.FindResource("ExceedLimits") as string);
                txt.Text = "1";
              }
              break;
            // Gap distance, gap offset, feed length, continue offset and both reference fields
            // share the symmetric range -255 to 255 on the converted value, and reset to "0" when
            // it is exceeded.
            case "GapDistanceTxt":
              if (nowData < -255 || nowData > 255)
              {
                MessageBox.Show(this.FindResource("ExceedLimits") as string);
                txt.Text = "0";
              }
              break;
            case "GapOffsetTxt":
              if (nowData < -255 || nowData > 255)
              {
                MessageBox.Show(this.FindResource("ExceedLimits") as string);
                txt.Text = "0";
              }
              break;
            // Thickness rejects only negative converted values.
            case "BLineThicknessTxt":
              if (nowData < 0)
              {
                MessageBox.Show(this.FindResource("ExceedLimits") as string);
                txt.Text = "0";
              }
              break;
            case "BLineFeedLenTxt":
              if (nowData < -255 || nowData > 255)
              {
                MessageBox.Show(this.FindResource("ExceedLimits") as string);
                txt.Text = "0";
              }
              break;
            case "ContinueOffsetTxt":
              if (nowData < -255 || nowData > 255)
              {
                MessageBox.Show(this.FindResource("ExceedLimits") as string);
                txt.Text = "0";
              }
              break;
            case "ReferenceXTxt":
              if (nowData < -255 || nowData > 255)
              {
                MessageBox.Show(this.FindResource("ExceedLimits") as string);
                txt.Text = "0";
              }
              break;
            case "ReferenceYTxt":
              if (nowData < -255 || nowData > 255)
              {
                MessageBox.Show(this.FindResource("ExceedLimits") as string);
                txt.Text = "0";
              }
              break;
            // The cut count is checked on the raw integer text, not on nowData, within 1 to 255.
            // Text with a decimal point, e.g. "2.5", passes the double parse above but makes
            // Int32.Parse throw, so it ends in the catch.
            case "CutNumberTxt":
              int nowValue = Int32.Parse(txt.Text);
              if (nowValue < 1 || nowValue > 255)
              {
                MessageBox.Show(this.FindResource("ExceedLimits") as string);
                txt.Text = "1";
              }
              break;
            // Only the upper bound 65535 is checked; a larger value is replaced with "9100".
            case "NetPortNoTxt":
              if (int.Parse(txt.Text) > 65535)
              {
                MessageBox.Show(this.FindResource("ExceedLimits") as string);
                txt.Text = "9100";
              }
              break;
            // Same upper-bound-only check as NetPortNoTxt, with "8899" as the replacement.
            case "PortNoTxt":
              if (int.Parse(txt.Text) > 65535)
              {
                MessageBox.Show(this.FindResource("ExceedLimits") as string);
                txt.Text = "8899";
              }
              break;
            // A name over 15 characters is cut to its first 15 after the warning rather than
            // cleared.
            case "BlueNameTxt":
              if (txt.Text.Length > 15)
              {
                MessageBox.Show(this.FindResource("BlueNameWarning") as string);
                txt.Text = txt.Text.Substring(0, 15);
              }
              break;
            // The PIN length limit is 7. Because this box also went through the numeric parse
            // above, it reaches this point only when its text parses as a number.
            case "BluePinTxt":
              if (txt.Text.Length > 7)
              {
                MessageBox.Show(this.FindResource("BluePinWarning") as string);
                txt.Text = txt.Text.Substring(0, 7);
              }
              break;
          }
        }
        catch (Exception)
        {
          // Any exception, from a parse or from the conversion, shows ErrorFormat and writes "0",
          // whichever field raised it.
          MessageBox.Show(this.FindResource("ErrorFormat") as string);
          txt.Text = "0";
        }
      }
    }

    /// <summary>
    /// Sets the general-setting change flags listed below back to false. The sensor flags are reset
    /// separately by clearSensorFlag.
    /// </summary>
    private void clearGNFlag()
    {
      Config.isSpeedChanged = false;
      Config.isDensityChanged = false;
      Config.isThermalChanged = false;
      Config.isLabelTypeChanged = false;
      Config.isLabelWidthChanged = false;
      Config.isLabelHeightChanged = false;
      Config.isGapDistanceChanged = false;
      Config.isGapOffsetChanged = false;
      Config.isBlineThicknessChanged = false;
      Config.isBlineFeedLenChanged = false;
      Config.isContinueOffsetChanged = false;
      Config.isDirectionChanged = false;
      Config.isMirrorChanged = false;
      Config.isReferenceXChanged = false;
      Config.isReferenceYChanged = false;
      Config.isDrawReverseChanged = false;
      Config.isAfterPrintChanged = false;
      Config.isOnDemandChanged = false;
      Config.isCutNumberChanged = false;
      Config.isCutActionChanged = false;
      Config.isCutModeChanged = false;
      Config.isBackAfterCutChanged = false;
      Config.isCoverCloseAutoFeedComChanged = false;
      Config.isReverseSensorChanged = false;
    }

    /// <summary>
    /// Index 0 passes Collapsed for both groups, which WifiColumnVisibility turns into hiding the
    /// SSID, auth, IP and port fields and showing the AP name pair instead. Index 1 shows both
    /// groups and then applies the address boxes' enabled state for the current IP mode.
    /// </summary>
    private void WifiMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (WifiModeCom.SelectedIndex == 0)
      {
        //ModuleMode
        WifiColumnVisibility(Visibility.Collapsed, Visibility.Collapsed);
      }
      else if (WifiModeCom.SelectedIndex == 1)
      {
        // An IPModeCom index of -1 is treated like Static IP, so the address boxes start editable
        // before IPModeCom has a selection.
        WifiColumnVisibility(Visibility.Visible, Visibility.Visible);
        // when init , make it is not -1
        if (IPModeCom.SelectedIndex == 0 || IPModeCom.SelectedIndex == -1)
        { 
          //Static IP
          IPAddrBoxIsEnabled(true, Color.FromArgb(0, 66, 66, 66),113);
        }
        else if(IPModeCom.SelectedIndex==1)
        {
          //DHCP
          IPAddrBoxIsEnabled(false, Color.FromArgb(255, 66, 66, 66),113);
        }
      }
    }

    /// <summary>
    /// Any IP-mode change forces Wi-Fi mode index 1, because the IP fields are only shown in that
    /// mode. That assignment can raise WifiModeCom's SelectionChanged, and this handler then
    /// reapplies the visibility and address-box state itself.
    /// </summary>
    private void IPModeCom_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      WifiModeCom.SelectedIndex = 1;
      WifiColumnVisibility(Visibility.Visible, Visibility.Visible);
      // Index 0 enables the address boxes with a colour of alpha 0, which is fully transparent.
      // Index 1 disables them with opaque grey 66,66,66. The width stays 113 in both cases.
      if (IPModeCom.SelectedIndex == 0)
      { 
          //Static IP          
          IPAddrBoxIsEnabled(true, Color.FromArgb(0, 66, 66, 66),113);
      }
      else if (IPModeCom.SelectedIndex == 1)
      {
        //DHCP
          IPAddrBoxIsEnabled(false, Color.FromArgb(255, 66, 66, 66),113);
      }
    }
    
    /// <summary>
    /// Applies one enabled state, one colour and one width to all three address boxes. A new brush
    /// is created for each property, so no two boxes or properties share a brush instance.
    /// </summary>
    private void IPAddrBoxIsEnabled(bool isEnabled, Color backgroundColor,int uiWidth) {
      IPTxt.IsEnabled = isEnabled;
      MaskTxt.IsEnabled = isEnabled;
      GatewayTxt.IsEnabled = isEnabled;

      IPTxt.Background = new SolidColorBrush(backgroundColor);
      IPTxt.BorderBrush = new SolidColorBrush(backgroundColor);
      IPTxt.Width = uiWidth;
      MaskTxt.Background = new SolidColorBrush(backgroundColor);
      MaskTxt.BorderBrush = new SolidColorBrush(backgroundColor);
      MaskTxt.Width = uiWidth;
      GatewayTxt.Background = new SolidColorBrush(backgroundColor);
      GatewayTxt.BorderBrush = new SolidColorBrush(backgroundColor);
      GatewayTxt.Width = uiWidth;
    }

    /// <summary>
    /// The AP name pair is the inverse of moduleVisibility: it is shown when the module fields are
    /// collapsed and hidden when they are visible. Passing Visibility.Hidden leaves the pair as it
    /// was. ipVisibility drives only the address, gateway and mask fields, so callers can set that
    /// group apart from the module fields.
    /// </summary>
    private void WifiColumnVisibility(Visibility moduleVisibility, Visibility ipVisibility)
    {
      if (moduleVisibility == Visibility.Visible)
      {
        APNameLabel.Visibility = Visibility.Collapsed;
        APNameTxt.Visibility = Visibility.Collapsed;
      }
      else if (moduleVisibility == Visibility.Collapsed)
      {
        APNameLabel.Visibility = Visibility.Visible;
        APNameTxt.Visibility = Visibility.Visible;
      }

      SSIDNoteLabel.Visibility = moduleVisibility;
      APSSIDTxt.Visibility = moduleVisibility;
      AuthCom.Visibility = moduleVisibility;
      EncryptCom.Visibility = moduleVisibility;
      PwdTxt.Visibility = moduleVisibility;
      APSSIDLabel.Visibility = moduleVisibility;
      AuthLabel.Visibility = moduleVisibility;
      EncryptLabel.Visibility = moduleVisibility;
      PwdLabel.Visibility = moduleVisibility;
      SearchAPBtn.Visibility = moduleVisibility;

      IPModeLabel.Visibility = moduleVisibility;
      PrinterNameLabel.Visibility = moduleVisibility;
      PortNumberLabel.Visibility = moduleVisibility;

      IPModeCom.Visibility = moduleVisibility;
      PrinterNameTxt.Visibility = moduleVisibility;
      PortNoTxt.Visibility = moduleVisibility;
      PortNoTxt.Visibility = moduleVisibility;

      IPTxt.Visibility = ipVisibility;
      GatewayTxt.Visibility = ipVisibility;
      MaskTxt.Visibility = ipVisibility;
      IPAddressLabel.Visibility = ipVisibility;
      GatewayLabel.Visibility = ipVisibility;
      MaskLabel.Visibility = ipVisibility;
    }

    /// <summary>
    /// Returns true when either sensor's auto-level combo is unset, or when index 0 (manual) is
    /// chosen and that sensor's emit or read level is unset. For example, AutoSee at 1 with AutoRef
    /// at 0 and ManRefReadLevelCom at -1 gives true. The second sensor is still checked after the
    /// first has already set isEmpty.
    /// </summary>
    private bool CheckSensorComboBoxEmpty()
    {
      bool isEmpty = false;
      if (AutoSeeLevelCom.SelectedIndex == -1)
      {
        isEmpty = true;
      }
      else if (AutoSeeLevelCom.SelectedIndex == 0)
      { 
        // manual
        if (ManSeeEmitLevelCom.SelectedIndex == -1 || ManSeeReadLevelCom.SelectedIndex == -1)
          isEmpty = true;
      }

      if (AutoRefLevelCom.SelectedIndex == -1)
      {
        isEmpty = true;
      }
      else if (AutoRefLevelCom.SelectedIndex == 0)
      { 
        //manual
        if (ManRefEmitLevelCom.SelectedIndex == -1 || ManRefReadLevelCom.SelectedIndex == -1)
          isEmpty = true;
      }
      return isEmpty;
    }

    private void SetRefSensorLevelVisibility(Visibility visibility)
    {
      ManRefEmitLevelLab.Visibility = visibility;
      ManRefEmitLevelCom.Visibility = visibility;
      ManRefReadLevelLab.Visibility = visibility;
      ManRefReadLevelCom.Visibility = visibility;
    }

    private void SetSeeSensorLevelVisibility(Visibility visibility)
    {
      ManSeeEmitLevelLab.Visibility = visibility;
      ManSeeEmitLevelCom.Visibility = visibility;
      ManSeeReadLevelLab.Visibility = visibility;
      ManSeeReadLevelCom.Visibility = visibility;
    }

    /// <summary>
    /// Besides raising Config flags, index 0 on either auto-level combo shows that sensor's manual
    /// emit and read controls. Any other index, including -1, collapses them.
    /// </summary>
    private void SensorCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      switch (((ComboBox)sender).Name)
      {
        case "AutoRefLevelCom":
          Config.isAutoRefLevelChanged = true;
          if (AutoRefLevelCom.SelectedIndex == 0)
          {
            SetRefSensorLevelVisibility(Visibility.Visible);
          }
          else
          {
            SetRefSensorLevelVisibility(Visibility.Collapsed);
          }
          break;
        case "AutoSeeLevelCom":
          Config.isAutoSeeLevelChanged = true;
          if (AutoSeeLevelCom.SelectedIndex == 0)
          {
            SetSeeSensorLevelVisibility(Visibility.Visible);
          }
          else
          {
            SetSeeSensorLevelVisibility(Visibility.Collapsed);
          }
          break;
        case "ManRefEmitLevelCom":
          Config.isManRefEmitLevelChanged = true;
          break;
        case "ManSeeEmitLevelCom":
          Config.isManSeeEmitLevelChanged = true;
          break;
        case "ManRefReadLevelCom":
          Config.isManRefReadLevelChanged = true;
          break;
        case "ManSeeReadLevelCom":
          Config.isManSeeReadLevelChanged = true;
          break;
      }
    }

    /// <summary>
    /// Resets only the six sensor flags; the general flags are reset by clearGNFlag.
    /// </summary>
    private void clearSensorFlag()
    {
      Config.isAutoRefLevelChanged = false;
      Config.isAutoSeeLevelChanged = false;
      Config.isManRefEmitLevelChanged = false;
      Config.isManSeeEmitLevelChanged = false;
      Config.isManRefReadLevelChanged = false;
      Config.isManSeeReadLevelChanged = false;
    }

    /// <summary>
    /// FindResource returns an object, which string concatenation turns into text, so each label
    /// shows its localized resource followed by the unit in parentheses; for example, type "mm"
    /// appends "(mm)". A missing resource key makes FindResource throw.
    /// </summary>
    private void setLabelUnitType(string type)
    {
      LabelWidthLab.Content = this.FindResource("LabelWidth")+"(" + type + ")";
      LabelHeightLab.Content = this.FindResource("LabelHeight")+"(" + type + ")";
      GapDistanceLab.Content = this.FindResource("GapDistance") + "(" + type + ")";
      GapOffsetLab.Content = this.FindResource("GapOffset") + "(" + type + ")";
      BLineThicknessLab.Content = this.FindResource("BLineThickness")+"(" + type + ")";
      BLineFeedLenLab.Content = this.FindResource("BLineFeedLen")+"(" + type + ")";
      ContinueOffsetLab.Content = this.FindResource("ContinueOffset")+"(" + type + ")";
      ReferenceXLab.Content = this.FindResource("ReferenceX")+"(" + type + ")";
      ReferenceYLab.Content = this.FindResource("ReferenceY")+"(" + type + ")";
    }

    //Ethernet DHCP or Static IP
    private void NetIPModeCom_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Index 0 shows the address fields and any other index hides them. As in the Wi-Fi box,
      // index 0 is Static IP.
      if (NetIPModeCom.SelectedIndex == 0)
      {
        NetIPTxt.Visibility = Visibility.Visible;
        NetGatewayTxt.Visibility = Visibility.Visible;
        NetMaskTxt.Visibility = Visibility.Visible;
        NetIPLabel.Visibility = Visibility.Visible;
        NetGatewayLabel.Visibility = Visibility.Visible;
        NetMaskLabel.Visibility = Visibility.Visible;
      }
      else
      {
        NetIPTxt.Visibility = Visibility.Collapsed;
        NetGatewayTxt.Visibility = Visibility.Collapsed;
        NetMaskTxt.Visibility = Visibility.Collapsed;
        NetIPLabel.Visibility = Visibility.Collapsed;
        NetGatewayLabel.Visibility = Visibility.Collapsed;
        NetMaskLabel.Visibility = Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Returns true once a blank box is found in either Ethernet panel. Elements are matched by
    /// their full type name containing "TextBox" or "IPAddrBox", so any type whose name contains
    /// those words also matches. Each break leaves only its own loop, so the right panel is still
    /// scanned after a blank on the left, without changing the result. The right-panel cast needs
    /// IPAddrBox to derive from TextBox, or it throws InvalidCastException.
    /// </summary>
    private bool CheckNetSettingTextBoxEmpty()
    {
      bool isEmpty = false;
      foreach (UIElement element in EthernetPanelLeft.Children)
      {
        // is textbox?
        if (element.GetType().ToString().Contains("TextBox"))
        {
          //is Text equal empty ?
          if (((TextBox)element).Text == "")
          {
            isEmpty = true;
            break;
          }
        }
      }
      foreach (UIElement element in EthernetPanelRight.Children)
      {
        // is IP address box?
        if (element.GetType().ToString().Contains("IPAddrBox"))
        {
          //is Text equal empty ?
          if (((TextBox)element).Text == "")
          {
            isEmpty = true;
            break;
          }
        }
      }

      return isEmpty;
    }

    //access form followed app
    private void windowInitial(Window window)
    {
      // initial window position
      window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
      // follow owner 
      window.Owner = this;

      // The path is built from the current language name in LanguageName. A missing language file
      // makes LoadComponent throw before the dialog opens.
      ResourceDictionary dict = Application.LoadComponent(new Uri(@"Language\" + LanguageName + ".xaml " , UriKind.Relative)) as ResourceDictionary;
      // The loop removes from the end down to index 1, so removals never shift indices still to be
      // visited, and only the first merged dictionary survives before the language one is
      // appended. For example, 3 merged dictionaries lose indices 2 then 1, and the add brings the
      // count back to 2. With 0 merged dictionaries the loop is skipped and the language
      // dictionary becomes the only one. ShowDialog then blocks until the dialog closes.
      int counts = window.Resources.MergedDictionaries.Count;

      //remove all dictionary first and keep the first one
      if (counts > 0)
      {
        for (int x = counts - 1; x >= 1; x--)
        {
          window.Resources.MergedDictionaries.RemoveAt(x);
        }
      }
      window.Resources.MergedDictionaries.Add(dict);

      //load dialog
      window.ShowDialog();
    }

    /// <summary>
    /// Swaps the code-page list for the chosen width. The combo shows the dictionary's values,
    /// which enumerate in the same order as its keys, and setCodePage depends on that order. If the
    /// new list leaves nothing selected, the first entry is selected.
    /// </summary>
    private void CharBitCom_SelectionChanged(object sender, RoutedEventArgs e)
    {
      switch (CharBitCom.SelectedIndex)
      {
        case 0:
          CodePageCom.ItemsSource = ListItems.get8BitsList().Values;
          break;
        case 1:
          CodePageCom.ItemsSource = ListItems.get7BitsList().Values;
          break;
      }
      if (CodePageCom.SelectedIndex == -1)
      {
        CodePageCom.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Index 0 enables EmulationTypeCom and preselects its second entry; any other index disables
    /// it and clears the selection to -1. setEmulationType likewise writes a selection only when
    /// AutoEmulateCom is at index 0.
    /// </summary>
    private void AutoEmulateCom_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (AutoEmulateCom.SelectedIndex == 0)
      {
        EmulationTypeCom.IsEnabled = true;
        EmulationTypeCom.SelectedIndex = 1;
      }
      else
      {
        EmulationTypeCom.IsEnabled = false;
        EmulationTypeCom.SelectedIndex = -1;
      }
    }

    /// <summary>
    /// Selects the entry whose key equals code, using the key's position in the dictionary. That
    /// position matches the combo only if CharBitCom_SelectionChanged filled the combo from the
    /// same list. A code missing from the list, or a CharBitCom index other than 0 or 1 (which
    /// leaves the dictionary empty), leaves the selection unchanged. For example, if code is the
    /// third key, index 2 is selected.
    /// </summary>
    private void setCodePage(int code)
    {
      Dictionary<int, string> codePageItem = new Dictionary<int, string>();
      switch (CharBitCom.SelectedIndex)
      {
        case 0:
          codePageItem = ListItems.get8BitsList();
          break;
        case 1:
          codePageItem = ListItems.get7BitsList();
          break;
      }

      for (int i = 0; i < codePageItem.Keys.Count; i++)
      {
        int temp = Enumerable.ElementAt<int>(codePageItem.Keys, i);
        if (temp.Equals(code))
        {
          this.CodePageCom.SelectedIndex = i;
          break;
        }
      }
    }

    /// <summary>
    /// Maps a device emulation value to a combo position: TEC to 0, ALLGOOD to 1, DATAMAX to 2,
    /// ELTRON to 3 and GENRIC to 4. PNLINK and the listed numeric values all map to 5. An unlisted
    /// value, or an AutoEmulateCom index other than 0, leaves the selection untouched.
    /// </summary>
    private void setEmulationType(int type)
    {
      if (AutoEmulateCom.SelectedIndex == 0)
      {
        switch (type)
        {
          case (int)Device.EmulationType.TEC:
            EmulationTypeCom.SelectedIndex = 0;
            break;
          case (int)Device.EmulationType.ALLGOOD:
            EmulationTypeCom.SelectedIndex = 1;
            break;
          case (int)Device.EmulationType.DATAMAX:
            EmulationTypeCom.SelectedIndex = 2;
            break;
          case (int)Device.EmulationType.ELTRON:
            EmulationTypeCom.SelectedIndex = 3;
            break;
          case (int)Device.EmulationType.GENRIC:
            EmulationTypeCom.SelectedIndex = 4;
            break;
          //other case 
          case (int)Device.EmulationType.PNLINK:
          case 16:
          case 32:
          case 128:
          case 256:
          case 512:
          case 2048:
          case 4096:
          case 8192:
            EmulationTypeCom.SelectedIndex = 5;
            break;
        }
      }
    }
  }
}
