/*
 * Registers the processor's option entries with a shared options list and persists settings when
 * options change. OnPlug bubbles the settings object under "REGISTER_SETTING_FILE", builds five
 * option descriptions, then appends them to the list fetched with Get under "optionList". OnUnplug
 * removes those same instances, so it relies on OnPlug having filled the field first. Each
 * description holds a factory that builds a form item view model, and most of those write edits
 * straight back to Settings.Default through their Callback.
 */
namespace Raltevio.Processor
{
  using Behavior;
  using Bootstrap;
  using Bootstrap.Option;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.IO;
  using System.Security.Policy;
  using Wpf;
  using Wpf.ViewModels.Form;
  using Microsoft.Win32;
  using Properties;

 public class ProcessorOptionsBehavior : Behavior
  {
    /// <summary>
    /// Keeps the exact objects added to the shared list, so that RemoveProcessorSettings can take
    /// out these same entries later.
    /// </summary>
    private List<OptionDescription> optionDescriptions;
    protected override void OnPlug()
    {
      Bubble( "REGISTER_SETTING_FILE", Settings.Default);
      // A fresh list on each plug means that a repeated plug never carries over entries from an
      // earlier one.
      optionDescriptions = new List<OptionDescription>();
      CreateProcessorSettings();
      AddProcessorSettings();
    }

    protected override void OnUnplug()
    {
      RemoveProcessorSettings();
    }

    /// <summary>
    /// The dialog opens in the all-users Start Menu Programs folder when that folder exists, and
    /// otherwise gets an empty initial directory. It is preselected with the editor stored in the
    /// settings.
    /// </summary>
    private static OpenFileDialog OpenFileDialog()
    {
        const string DefaultStartMenusPath = @"C:\ProgramData\Microsoft\Windows\Start Menu\Programs";
        string initialDirectory;
        if (Directory.Exists(DefaultStartMenusPath))
        {
          initialDirectory = DefaultStartMenusPath;
        }
        else
        {
          initialDirectory = string.Empty;
        }
        var PreviousFilename = Settings.Default.EditorApplication;
        var openFileDialog = new OpenFileDialog
        {
            Title = @"Please select the editor application.",
            RestoreDirectory = true,
            InitialDirectory = initialDirectory,
            Filter = @"Editors | *.lnk; *.exe",
            FileName = PreviousFilename
        };
        // The setting is written only when the user confirms a file. Cancelling leaves
        // EditorApplication unchanged.
        openFileDialog.FileOk += (sender, args) => Settings.Default.EditorApplication = ((OpenFileDialog)sender).FileName;
        return openFileDialog;
    }

    [MessageHandler("OPTIONS_CHANGED")]
    private void OnOptionsChanged( Behavior source )
    {
      // Saves on every OPTIONS_CHANGED message, whichever behavior sent it.
      Settings.Default.Save();
    }

    private void AddProcessorSettings()
    {
      List<OptionDescription> optionList = Get<List<OptionDescription>>( "optionList" );
      // AddRange does not check for duplicates, so running this twice without a removal in between
      // lists each option twice.
      optionList.AddRange( optionDescriptions );
    }

    private void RemoveProcessorSettings()
    {
      List<OptionDescription> optionList = Get<List<OptionDescription>>( "optionList" );
      // Remove drops only the first matching occurrence of each entry.
      foreach ( OptionDescription optionDescription in optionDescriptions ) optionList.Remove( optionDescription );
    }

    /// <summary>
    /// The factories run when a view model is requested, not here. Each one reads the current
    /// setting value at that moment, so the form reflects later changes.
    /// </summary>
    private void CreateProcessorSettings()
    {
      optionDescriptions.Add( new OptionDescription
      {
        Settings = Settings.Default,
        Category = ProcessorResources.ProcessorCategory,
        SubCategory = ProcessorResources.PostProcessorTitle,
        GetFormItemViewModel = () => { return new StringTextBoxFormItemViewModel {
          Name = ProcessorResources.DestinationFolderCaption,
          Value = Settings.Default.DestinationFolder,
          Callback = x => Settings.Default.DestinationFolder = x};
        }
      } );
      optionDescriptions.Add( new OptionDescription
      {
        Settings = Settings.Default,
        Category = ProcessorResources.ProcessorCategory,
        SubCategory = ProcessorResources.PostProcessorTitle,
        GetFormItemViewModel = () => { return new CheckBoxFormItemViewModel {
          Name = ProcessorResources.AlwaysAskOutputDestinationCaption,
          Value = Settings.Default.AlwaysAskOutputDestination,
          Callback = x => Settings.Default.AlwaysAskOutputDestination = x};
        }
      } );
      optionDescriptions.Add( new OptionDescription
      {
        Settings = Settings.Default,
        Category = ProcessorResources.ProcessorCategory,
        SubCategory = ProcessorResources.EditorTitle,
        GetFormItemViewModel = () => { return new CheckBoxFormItemViewModel {
          Name = ProcessorResources.OpenEditorCaption,
          Value = Settings.Default.OpenEditor,
          Callback = x => Settings.Default.OpenEditor = x};
        }
      } );
        optionDescriptions.Add(new OptionDescription
        {
            Settings = Settings.Default,
            Category = ProcessorResources.ProcessorCategory,
            SubCategory = ProcessorResources.EditorTitle,
            GetFormItemViewModel = () => {
                // This item has no Value or Callback. The chosen file reaches EditorApplication
                // through the dialog's FileOk handler instead.
                var viewModel = new FilePickerFormItemViewModel
                {
                    Name = ProcessorResources.EditorApplicationCaption,
                    ToolTip = @"Application to edit robotic code"
                };
                // Every call to the factory builds a new dialog, which starts again from the
                // current EditorApplication value.
                viewModel.OpenFileDialog = OpenFileDialog();
                return viewModel;}
        });
        optionDescriptions.Add(new OptionDescription
        {
            Settings = Settings.Default,
            Category = ProcessorResources.ProcessorCategory,
            SubCategory = ProcessorResources.WarningTitle,
            GetFormItemViewModel = () => {
                return new CheckBoxFormItemViewModel {
                    Name = ProcessorResources.DisplayWarningOnFileOverrideCaption,
                    Value = Settings.Default.DisplayWarningOnFileOverride,
                    Callback = x => Settings.Default.DisplayWarningOnFileOverride = x
                };
            }
        });
    }
  }
}
