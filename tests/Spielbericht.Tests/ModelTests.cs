/*
 * Checks that the crypt controller's round trip is bound to its passphrase, and which PlayerEvent
 * fields take part in equality.
 */
using System;
using System.Collections.Generic;
using EvraFen;
using EvraFen.Events;
using EvraFen.Utils;
using Xunit;

namespace Spielbericht.Tests
{
    public class ModelTests
    {
        // "Geheim123" encrypted with the passphrase "Passwort".
        private const string Cipher = "NKfGSwVC6HpyvuwutuiaC3q983BYTknw9V2kdkUFdsbqq9HSFLp1Dmxg8OVdCPVq";

        [Fact]
        public void Crypt_DecryptsWithItsPassphraseAndThrowsWithAnother()
        {
            var crypt = new RijndaelManagedCryptController();
            Assert.Equal("Geheim123", crypt.decrypt(Cipher, "Passwort"));
            // Encrypting and then decrypting with the same passphrase gives back the input.
            Assert.Equal("Ergebnis", crypt.decrypt(crypt.encrypt("Ergebnis", "Ergebnispasswort"), "Ergebnispasswort"));
            // A wrong passphrase throws; it does not return other text.
            Assert.ThrowsAny<Exception>(() => crypt.decrypt(Cipher, "Ergebnispasswort"));
        }

        [Fact]
        public void PlayerEvent_SameCategoryForTheSamePlayerIsFoundAgain()
        {
            // GameRunning adds an entry only when no equal one is listed, and removes it for "00:00".
            var events = new List<PlayerEvent> { Sample.Event(Category.TimePenalty, "P10", "Max", "Muster", "12:30") };
            // Category takes part in equality, so TimePenalty and TimePenalty2 differ.
            Assert.DoesNotContain(Sample.Event(Category.TimePenalty2, "P10", "Max", "Muster", "12:30"), events);
            // The pass number takes part too.
            Assert.DoesNotContain(Sample.Event(Category.TimePenalty, "P11", "Max", "Muster", "12:30"), events);

            var removal = Sample.Event(Category.TimePenalty, "P10", "Max", "Muster", "00:00");
            // GameTime does not: the 00:00 entry equals the 12:30 one, so Remove finds and deletes
            // it.
            Assert.Contains(removal, events);
            events.Remove(removal);
            Assert.Empty(events);

            // Officials have no pass number and are told apart by name.
            Assert.NotEqual(Sample.Event(Category.Warning, "", "Otto", "Offiziell", "5"), Sample.Event(Category.Warning, "", "Olga", "Offiziell", "5"));
        }
    }
}
