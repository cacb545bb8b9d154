/*
 * Lets a view model create each RelayCommand once and reuse it, keyed by a string token in the
 * Commands dictionary.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Extention
{
    public class ViewModelBaseEx : ViewModelBase
    {
        protected readonly Dictionary<string, RelayCommand> Commands = new Dictionary<string, RelayCommand>();
        protected RelayCommand GetCmd(string token, Func<bool> canExcute, Action excute)
        {
            // The first call for a token fixes the command; later calls with other delegates get
            // the cached one unchanged.
            if (!Commands.TryGetValue(token, out RelayCommand relayCommand))
            {
                relayCommand = new RelayCommand(excute, canExcute);
                Commands.Add(token, relayCommand);
            }
            return relayCommand;
        }

        protected RelayCommand GetCmd(string token, Action excute)
        {
            // A null canExecute makes the MvvmLight command always executable.
            return GetCmd(token, null, excute);
        }

        protected RelayCommand GetCmd<T>(Expression<Func<T>> propertyExpression, Action excute)
        {
            // The key is the expression's ToString text, so expressions that print the same way
            // share one command.
            return GetCmd(propertyExpression.ToString(), excute);
        }
    }
}
