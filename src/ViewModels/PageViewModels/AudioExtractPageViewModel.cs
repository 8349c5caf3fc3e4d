/*
 * Backs the audio extraction page. Choosing a source file starts an ffprobe analysis and proposes
 * a timestamped output name. The extract command builds a destination path, runs the job through
 * IMediaOperationService and reports the outcome through Messenger. The Guid of the current job
 * and a cancel flag are shared between ExtractButtonClicked and CannelButtonClicked. ffmpeg's
 * output lines feed OutputAction, which turns them into a percentage of the analysed duration.
 */
using AudioSeparation.Desktop.Enums;
using AudioSeparation.Desktop.Interfaces;
using AudioSeparation.Desktop.Services;
using FFMpegCore;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Instances;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;

namespace AudioSeparation.Desktop.ViewModels.PageViewModels
{
    public class AudioExtractPageViewModel : ViewModelBase
    {
        private IMediaOperationService _mediaOperationService;
        private SettingService _settingService;
        private IMediaAnalysis _currentMediaAnalysis;
        /// <summary>
        /// Guid of the most recently prepared job; CannelButtonClicked passes it to the service.
        /// </summary>
        private Guid _currentGuid;
        /// <summary>
        /// Set by CannelButtonClicked and reset before each new job, so a true result can be
        /// reported as a cancel rather than a success.
        /// </summary>
        private bool _isCannel;

        private string _dialogHostTipText;
        public string DialogHostTipText
        {
            get => _dialogHostTipText;
            set
            {
                _dialogHostTipText = value;
                RaisePropertyChanged("DialogHostTipText");
            }
        }

        private string _processWithProgress;
        public string ProcessWithProgress
        {
            get => _processWithProgress;
            set
            {
                _processWithProgress = value;
                RaisePropertyChanged("ProcessWithProgress");
            }
        }

        public IMediaAnalysis CurrentMediaInformation
        {
            get => _currentMediaAnalysis;
            set
            {
                _currentMediaAnalysis = value;
                RaisePropertyChanged("CurrentMediaInformation");
            }
        }

        /// <summary>
        /// The offered extensions are upper case; the chosen one is lower-cased when the
        /// destination path is built.
        /// </summary>
        public string[] TargetFileAllowedExtensionCollection { get; set; } = new string[] { ".MP3", ".AAC", ".AVI", ".MKV", ".MP4", ".WMA" };
        private string _targetFileExtensionTypeText = ".MP3";
        public string TargetFileExtensionTypeText
        {
            get => _targetFileExtensionTypeText;
            set
            {
                _targetFileExtensionTypeText = value;
                RaisePropertyChanged("TargetFileExtensionTypeText");
            }
        }

        private string _sourceFileFullPathText;

        public string SourceFileFullPathText
        {
            get => _sourceFileFullPathText;
            set
            {
                _sourceFileFullPathText = value;
                // Not awaited: the setter returns while the analysis and name proposal are still
                // running, and their property changes arrive later.
                OnSourceFileFullPathPropertyChangedAsync();
                RaisePropertyChanged("SourceFileFullPathText");
            }
        }

        private string _targetFilePathText;
        public string TargetFilePathText
        {
            get => _targetFilePathText;
            set
            {
                _targetFilePathText = value;
                RaisePropertyChanged("TargetFilePathText");
            }
        }

        private string _targetFileNameText;
        public string TargetFileNameText
        {
            get => _targetFileNameText;
            set
            {
                _targetFileNameText = value;
                RaisePropertyChanged("TargetFileNameText");
            }
        }

        public RelayCommand ExtractButtonClickedCommand { get; private set; }
        public RelayCommand CannelButtonClickedCommand { get; private set; }
        public RelayCommand OpenLinkButtonClickedCommand { get; private set; }

        public AudioExtractPageViewModel(IMediaOperationService mediaOperationService, SettingService settingService)
        {
            _settingService = settingService;
            _mediaOperationService = mediaOperationService;
            ExtractButtonClickedCommand = new RelayCommand(ExtractButtonClicked);
            CannelButtonClickedCommand = new RelayCommand(CannelButtonClicked);
            OpenLinkButtonClickedCommand = new RelayCommand(OpenLinkButtonClicked);
        }

        private void OpenLinkButtonClicked()
        {
            this._settingService.Link(TargetFilePathText);
        }

        private async Task OnSourceFileFullPathPropertyChangedAsync()
        {
            // Cleared first, so a failed or unfinished analysis never leaves the previous file's.
            CurrentMediaInformation = null;
            if (!string.IsNullOrWhiteSpace(SourceFileFullPathText))
            {
                try
                {
                    CurrentMediaInformation = await _mediaOperationService.MediaAnalyseAsync(SourceFileFullPathText);
                }
                catch (Exception)
                {
                    // An unreadable file keeps no information; extracting it reports ffmpeg's error.
                }
                // Proposes the text before the first dot plus an underscore and a 14-digit
                // yyyyMMddHHmmss timestamp. For example, a source named clip.part1.mp4 gives clip_
                // followed by the timestamp.
                await Task.Run(() =>
                {
                    var fileInfo = new FileInfo(SourceFileFullPathText);
                    TargetFileNameText = $"{fileInfo.Name.Split('.')[0]}_{DateTime.Now:yyyyMMddHHmmss}";
                });

            }
        }

        /// <summary>
        /// If no job is running, the service finds nothing under the Guid. The flag is reset anyway
        /// when the next extraction starts.
        /// </summary>
        private void CannelButtonClicked()
        {
            _isCannel = true;
            _mediaOperationService.Cancel(_currentGuid);
        }

        private async void ExtractButtonClicked()
        {
            // Opens the dialog host before any check. Every path below then ends by sending either
            // a success or an error message.
            this.DialogHostTipText = "";
            Messenger.Default.Send((MessageType.ShowDialogHost, ""));

            if (string.IsNullOrWhiteSpace(SourceFileFullPathText))
            {
                DialogHostTipText = Application.Current.FindResource("AudioExtractPage_Dialog_Text_SourceFilePathVertifyError").ToString();
                Messenger.Default.Send((MessageType.ErrorMessage, DialogHostTipText));
                return;
            }

            if (string.IsNullOrWhiteSpace(TargetFileNameText))
            {
                DialogHostTipText = Application.Current.FindResource("AudioExtractPage_Dialog_Text_TargetFileNameVertifyError").ToString();
                Messenger.Default.Send((MessageType.ErrorMessage, DialogHostTipText));
                return;
            }

            try
            {
                // An empty or malformed target folder makes Directory.CreateDirectory throw, which
                // lands in the catch below.
                if (!Directory.Exists(TargetFilePathText))
                {
                    Directory.CreateDirectory(TargetFilePathText);
                }

                this._isCannel = false;
                // The destination is folder, name and lower-cased extension. For example, folder
                // out, name song and .MP3 give out\song.mp3.
                this._currentGuid =  _mediaOperationService.ExtractAudioFFMpegArgumentProcessor(
                                       this.SourceFileFullPathText,
                                       Path.Combine(this.TargetFilePathText, this.TargetFileNameText) + this.TargetFileExtensionTypeText.ToLower()
                                       );
                // Awaited, so the UI thread stays free while ffmpeg runs. OutputAction is called
                // from the pool thread that runs the job.
                var result = await _mediaOperationService.FFmpegProcessAsync(this._currentGuid, OutputAction);
                // A true result counts as success unless a cancel was requested during the run;
                // false is reported as a missing audio stream.
                if (result && !_isCannel)
                {
                    Messenger.Default.Send((MessageType.SuccessMessage, ""));
                }
                else if (result)
                {
                    DialogHostTipText = Application.Current.FindResource("AudioExtractPage_Dialog_Text_ExtractCanell").ToString();
                    Messenger.Default.Send((MessageType.ErrorMessage, DialogHostTipText));
                }
                else
                {
                    DialogHostTipText = Application.Current.FindResource("AudioExtractPage_Dialog_Text_NoAudioStream").ToString();
                    Messenger.Default.Send((MessageType.ErrorMessage, DialogHostTipText));
                }
            }
            catch (Exception exception)
            {
                // The missing-audio-stream text where the analysis found no audio stream; any other
                // failure during setup or processing shows its own message.
                DialogHostTipText = CurrentMediaInformation?.AudioStreams.Count == 0
                    ? Application.Current.FindResource("AudioExtractPage_Dialog_Text_NoAudioStream").ToString()
                    : exception.Message;
                Messenger.Default.Send((MessageType.ErrorMessage, DialogHostTipText));
            }
        }

        private void OutputAction(object sender, (DataType, string) msg)
        {

            // Matches ffmpeg progress lines of the form size=… time=hh:mm:ss.cc bitrate=… speed=…;
            // any other line falls to the generic progress text.
            var regex = new Regex(@"^size\s*=\s*(?<size>\d*\.?\d+kB)\s*time\s*=\s*(?<time>(?<time_hour>[0-9]{2}):(?<time_minutes>[0-9]{2}):(?<time_seconds>[0-9]{2}).(?<time_milliseconds>[0-9]{2}))\s*bitrate\s*=\s*(?<bitrate>\d*\.?\d+kbits\s*\/\s*s)\s*speed\s*=\s*(?<speed>\d*\.?\d+x)\s*$");
            var match = regex.Match(msg.Item2);

            // Without an analysis there is no duration to measure against.
            if (match.Groups["time"].Success && _currentMediaAnalysis != null)
            {
                //获取转换进度
                var exportFinishTime = Int32.Parse(match.Groups["time_hour"].Value) * 1000 * 60 * 60
                                + Int32.Parse(match.Groups["time_minutes"].Value) * 1000 * 60
                                + Int32.Parse(match.Groups["time_seconds"].Value) * 1000
                                + Int32.Parse(match.Groups["time_milliseconds"].Value) * 10;

                // The hundredths are multiplied by 10 to give milliseconds. For example,
                // time=00:01:30.50 gives 60000 + 30000 + 500 = 90500 ms, which against a
                // 181-second duration shows 50.00%.
                ProcessWithProgress = (exportFinishTime / _currentMediaAnalysis.Duration.TotalMilliseconds * 100).ToString("0.00") + "%";
            }
            else
            {
                // A line that does not match replaces any shown percentage with the resource text
                // until the next progress line arrives.
                ProcessWithProgress = Application.Current.FindResource("AudioExtractPage_Dialog_Text_ProcessWithProgress").ToString();
            }
        }
    }

}
