/*
 * Checks the wizard's command and change-notification helpers, its two input patterns against
 * sample strings, and the resources compiled into the assembly that holds RelayCommand, using
 * xUnit facts. Each fact builds its own objects, so they share no state and can run in any order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Resources;
using Agilent.Jalnezo.SQLServerInstallWrapper;
using Xunit;

namespace Agilent.Aria.SQLServer2012Setup.Tests
{
    public class WizardTests
    {
        [Fact]
        public void RelayCommandFollowsItsPredicateAndHandsOnTheParameter()
        {
            // With no predicate the command can always run; with one, null fails and a non-null
            // value passes.
            Assert.True(new RelayCommand(p => { }).CanExecute(null));
            Assert.False(new RelayCommand(p => { }, p => p != null).CanExecute(null));
            Assert.True(new RelayCommand(p => { }, p => p != null).CanExecute("page"));

            object received = null;
            new RelayCommand(p => received = p).Execute("page");
            Assert.Equal("page", received);

            // A null execute delegate is refused when the command is built, not when it first
            // runs.
            Assert.Throws<ArgumentNullException>(() => new RelayCommand(null));
        }

        private class Observed : ObservableBase
        {
            public bool SomeProperty { get; set; }

            public void Notify()
            {
                // The lambda lets ObservableBase report "SomeProperty" without a hand-typed
                // string.
                RaisePropertyChanged(() => SomeProperty);
            }
        }

        [Fact]
        public void ObservableBaseReportsThePropertyNameUntilTheHandlerIsRemoved()
        {
            var observed = new Observed();
            var names = new List<string>();
            PropertyChangedEventHandler handler = (s, e) => names.Add(e.PropertyName);

            observed.PropertyChanged += handler;
            observed.Notify();
            observed.PropertyChanged -= handler;
            // With the handler removed this call must add nothing, so the list holds exactly one
            // name.
            observed.Notify();

            Assert.Equal(new[] { "SomeProperty" }, names);
        }

        [Fact]
        public void InputRulesFollowTheirExamples()
        {
            Assert.Matches(MainWindowViewModel.PASSWORD_REGEXPRESSION, "Passw0rd");
            Assert.DoesNotMatch(MainWindowViewModel.PASSWORD_REGEXPRESSION, "password1");

            Assert.Matches(MainWindowViewModel.INSTANCENAME_REGEXPRESSION, "AriaDatabase");
            Assert.DoesNotMatch(MainWindowViewModel.INSTANCENAME_REGEXPRESSION, "1Aria");
            Assert.DoesNotMatch(MainWindowViewModel.INSTANCENAME_REGEXPRESSION, "Aria DB");
        }

        [Fact]
        public void ProgramHoldsTheLicenceTheViewsAndTheInstallerItsJobsLoad()
        {
            var assembly = typeof(RelayCommand).Assembly;

            using (var licence = new StreamReader(assembly.GetManifestResourceStream(
                "Agilent.Jalnezo.SQLServerInstallWrapper.Resources.SQLServer2012Eula.rtf")))
            {
                // RTF text begins with "{\rtf", which rules out an empty or non-RTF stream.
                Assert.StartsWith("{\\rtf", licence.ReadToEnd());
            }

            using (var views = new ResourceReader(assembly.GetManifestResourceStream("Agilent.Aria.SQLServer2012Setup.g.resources")))
            {
                // WPF keeps compiled XAML in g.resources under lowercase .baml keys.
                var names = views.Cast<DictionaryEntry>().Select(entry => (string)entry.Key).ToList();
                Assert.Contains("app.baml", names);
                Assert.Contains("mainwindow.baml", names);
                Assert.Contains("progressdialog.baml", names);
            }

            // Exactly one embedded resource may end in ".exe", so a missing installer or a second
            // one fails.
            Assert.Single(assembly.GetManifestResourceNames(), name => name.EndsWith(".exe"));
        }
    }
}
