/*
 * Contract for a match, set up from a MatchConfig and driven by start, pause, resume, restart and
 * dispose, which exposes its messenger, bus, engine and start time.
 */
using UnityEngine;

using Boo.Lang;

public interface TennisGame {
  void initialise(MatchConfig match);
  void pause();
  void resume();
  void restart();
  void prepareToHide();
  void start();
  void dispose();
  void handleBackButton();
  void loadCourt();
  void loadEngine();
  Messenger getMessenger();
  MessageBus getMessageBus();
  Engine getEngine();
  void setVisibleObjectsFortip(bool visible);
  int getMatchStartTime();
  void setMatchStartTime(int timeStamp);
}
