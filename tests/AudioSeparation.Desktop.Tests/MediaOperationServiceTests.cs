/*
 * Integration tests that run the registered media operation service against real ffmpeg, using
 * small files generated with ffmpeg. The generator starts ffmpeg directly, so ffmpeg must be on
 * the path. Each test instance gets its own temporary folder, and Dispose deletes the folder with
 * its contents.
 */
using AudioSeparation.Desktop.Interfaces;
using AudioSeparation.Desktop.ViewModels;
using GalaSoft.MvvmLight.Ioc;
using Instances;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace AudioSeparation.Desktop.Tests
{
    public class MediaOperationServiceTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory("audioseparation").FullName;
        /// <summary>
        /// Resolved per instance, after the static constructor has registered the services.
        /// </summary>
        private readonly IMediaOperationService _service = SimpleIoc.Default.GetInstance<IMediaOperationService>();

        static MediaOperationServiceTests()
        {
            // The application makes one locator, which registers the services once per process.
            new ViewModelLocator();
        }

        public void Dispose()
        {
            Directory.Delete(this._folder, true);
        }

        /// <summary>
        /// Makes a source file from ffmpeg's lavfi inputs, such as "testsrc=duration=2".
        /// </summary>
        private string MakeSource(string name, params string[] lavfiInputs)
        {
            var path = Path.Combine(this._folder, name);
            var arguments = "-v error -y";
            foreach (var input in lavfiInputs)
            {
                // Example: inputs "testsrc=duration=1" and "sine=duration=1" give -v error -y -f
                // lavfi -i testsrc=duration=1 -f lavfi -i sine=duration=1 "path", so the file gets
                // a video and an audio stream; -y overwrites an older file.
                arguments += $" -f lavfi -i {input}";
            }
            using var process = Process.Start("ffmpeg", $"{arguments} \"{path}\"");
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            return path;
        }

        [Fact]
        public async Task ExtractWritesTheAudioStreamAlone()
        {
            var source = this.MakeSource("clip.mp4", "testsrc=duration=2:size=160x120:rate=10", "sine=duration=2");
            var target = Path.Combine(this._folder, "clip.mkv");
            // A concurrent queue, since the callback may run off the test thread.
            var lines = new ConcurrentQueue<(DataType, string)>();

            var guid = this._service.ExtractAudioFFMpegArgumentProcessor(source, target);
            Assert.True(await this._service.FFmpegProcessAsync(guid, (sender, msg) => lines.Enqueue(msg)));

            var output = await this._service.MediaAnalyseAsync(target);
            Assert.NotEmpty(output.AudioStreams);
            Assert.Empty(output.VideoStreams);
            Assert.InRange((await this._service.MediaAnalyseAsync(source)).Duration.TotalSeconds, 1.9, 2.1);
            // ffmpeg's progress lines, which hold time=, come on stderr and are therefore reported
            // as DataType.Error.
            Assert.Contains(lines, line => line.Item1 == DataType.Error && line.Item2.Contains("time="));
        }

        [Fact]
        public async Task ExtractFromASourceWithNoAudioStreamThrows()
        {
            var source = this.MakeSource("silent.mp4", "testsrc=duration=1:size=160x120:rate=10");

            var guid = this._service.ExtractAudioFFMpegArgumentProcessor(source, Path.Combine(this._folder, "silent.mp3"));

            // A video-only source has no audio to write, so the run is expected to throw instead
            // of returning false.
            await Assert.ThrowsAnyAsync<Exception>(() => this._service.FFmpegProcessAsync(guid, (sender, msg) => { }));
        }

        [Fact]
        public async Task CancelStopsTheRunAndEndsTheJob()
        {
            // Ten minutes of audio keeps the run going long enough to cancel it partway.
            var source = this.MakeSource("long.wav", "sine=duration=600:sample_rate=48000");
            var target = Path.Combine(this._folder, "long.mp3");
            var guid = this._service.ExtractAudioFFMpegArgumentProcessor(source, target);

            var result = await this._service.FFmpegProcessAsync(guid, (sender, msg) =>
            {
                // The first progress line past the start of the output.
                if (msg.Item2.StartsWith("size=") && !msg.Item2.Contains("time=00:00:00.00"))
                {
                    this._service.Cancel(guid);
                }
            });

            Assert.True(result);
            // The partial output is shorter than the 600-second source.
            Assert.True((await this._service.MediaAnalyseAsync(target)).Duration < TimeSpan.FromSeconds(600));
            // Running the same Guid again after the cancel must still return true, even with an
            // action that throws when called.
            Assert.True(await this._service.FFmpegProcessAsync(guid, (sender, msg) => throw new InvalidOperationException()));
        }
    }
}
