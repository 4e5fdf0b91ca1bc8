/*
 * Tests that the current session is the newest uncompleted one and that saved progress reads back.
 * It also checks that closing sessions moves to the next open one until none is left.
 */
using System;
using FENLEVIA.BusinessObjects;
using Xunit;

namespace PhotoDeduplicator.Tests
{
    /// <summary>
    /// The constructor recreates the one database file that these tests share, so they must not run
    /// in parallel.
    /// </summary>
    [Collection("Database")]
    public class SessionTests
    {
        public SessionTests() { TestDatabase.Create(); }

        static void AddSession(bool completed)
        {
            BotSession session = new BotSession();
            session.SessionDate = DateTime.Now;
            session.SessionMaxLevelId = 2;
            session.CurrentLevelId = 2;
            session.CurrentBinFileId = 0;
            session.SessionCompleted = completed;
            session.AddBotSession();
        }

        [Fact]
        public void CurrentSessionIsTheNewestOpenOneAndProgressIsSaved()
        {
            AddSession(false);
            AddSession(false);
            AddSession(true);
            BotSessionCollection coll = new BotSessionCollection();
            BotSession current = coll.GetCurrentBotSession();
            // The three sessions are expected as ids 1, 2 and 3. Session 3 is completed, so the
            // newest open one is 2.
            Assert.Equal(2, current.SessionId);
            Assert.False(current.SessionCompleted);

            current.CurrentBinFileId = 7;
            current.SaveBotSessionProgress();
            Assert.Equal(7, coll.GetCurrentBotSession().CurrentBinFileId);

            current.CloseBotSession();
            Assert.Equal(1, coll.GetCurrentBotSession().SessionId);
            coll.GetCurrentBotSession().CloseBotSession();
            Assert.Null(coll.GetCurrentBotSession());

            // By now all three sessions are closed, and the collection is filled with every
            // session, not only open ones.
            coll.GetAllBotSessions();
            Assert.Equal(3, coll.Count);
            Assert.True(coll[2].SessionCompleted);
            Assert.Equal(DateTime.Today, coll[0].SessionDate.Date);
        }
    }
}
