/*
 * Passes invitation codes through one shared static Rx subject. Each SetNewCode call pushes a code
 * to the current subscribers of InviteCodeObservable. The subject does not replay, so late
 * subscribers miss earlier codes.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace QuaroFen.ArtemisManager.Portable.Helpers
{
    public static class InvitationCodeManager
    {
        private static Subject<string> InvitationCodeReceived { get; } = new Subject<string>();

        public static void SetNewCode(string code)
        {
            InvitationCodeReceived.OnNext(code);
        }

        public static IObservable<string> InviteCodeObservable()
        { 
            return InvitationCodeReceived.AsObservable();
        }      
    }
}
