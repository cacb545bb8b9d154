/*
 * Checks that ViewModelBaseEx caches one RelayCommand per token or per member expression.
 */
using System;
using Extention;
using GalaSoft.MvvmLight.Command;
using Xunit;

namespace Beldebex.Tests.Beldebex
{
    public class ViewModelBaseExTests
    {
        private class Vm : ViewModelBaseEx
        {
            public int Ran;
            public string Name { get; set; }
            public RelayCommand Cmd(string token, Func<bool> can, Action run) => GetCmd(token, can, run);
            public RelayCommand NameCmd() => GetCmd(() => Name, () => Ran += 10);
            public RelayCommand RanCmd() => GetCmd(() => Ran, () => Ran += 100);
        }

        [Fact]
        public void GetCmd_makes_one_command_per_token_and_keeps_it()
        {
            var vm = new Vm();
            var open = vm.Cmd("open", () => false, () => vm.Ran++);
            // A second call with the same token returns the cached command; its new condition and
            // action are ignored, so Ran never gets 1000.
            Assert.Same(open, vm.Cmd("open", null, () => vm.Ran += 1000));
            Assert.False(open.CanExecute(null));
            var close = vm.Cmd("close", null, () => vm.Ran++);
            Assert.NotSame(open, close);
            // A null condition makes the command always executable.
            Assert.True(close.CanExecute(null));
            close.Execute(null);
            Assert.Equal(1, vm.Ran);

            var byName = vm.NameCmd();
            Assert.Same(byName, vm.NameCmd());
            // Expressions naming different members give different commands.
            Assert.NotSame(byName, vm.RanCmd());
            byName.Execute(null);
            // 1 from close plus 10 from the Name command.
            Assert.Equal(11, vm.Ran);
        }
    }
}
