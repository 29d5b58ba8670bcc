/*
 * Stands in for the slot-game engine (GDK) plug-in, libAndroidHostExtension, that
 * Elrorex.Gdk.GdkNative binds: unityHandleCall, unitySetEventCallbackFunction, GetRenderEventFunc.
 * It draws nothing. It keeps one game made from the configuration createGame hands it (balance,
 * session, round token, bets) and answers the calls GdkGame makes; its events go out through the
 * stored callback, one a frame, on the render event GdkGame issues through GL.IssuePluginEvent.
 * A spin's win comes from the wager and the game's spin counter (from its createGame); every tenth
 * spin of a game with jackpot levels triggers a jackpot, collected once the lobby answers jackpotWinAvailable.
 * Built by stubs/Stubs.csproj with the machine's C compiler.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef void (*EventCallback)(const char *name, const char *values);

#define MAX_EVENTS 32
#define MAX_BETS 64

static EventCallback callback;
static struct { char name[32]; char values[384]; } events[MAX_EVENTS];
static int first_event, event_count;
static char reply[128];

static struct
{
	int running;
	int paused;
	long long balance;
	long long token;
	char session_id[64];
	long long bets[MAX_BETS];
	int bet_count, bet_index, min_bet, max_bet;
	long long multiplier;
	int jackpot_levels;
	long long spins;
	long long win;
	int waiting_for_jackpot;
} game;

static void raise_event(const char *name, const char *values)
{
	int at;
	if (event_count == MAX_EVENTS)
		return;
	at = (first_event + event_count) % MAX_EVENTS;
	snprintf(events[at].name, sizeof events[at].name, "%s", name);
	snprintf(events[at].values, sizeof events[at].values, "%s", values);
	event_count++;
}

/* The text after "key": in a JSON text, or NULL. */
static const char *member(const char *json, const char *key)
{
	char quoted[64];
	const char *at;
	snprintf(quoted, sizeof quoted, "\"%s\"", key);
	at = json != NULL ? strstr(json, quoted) : NULL;
	if (at == NULL)
		return NULL;
	at += strlen(quoted);
	while (*at == ' ' || *at == ':' || *at == '\n' || *at == '\t' || *at == '\r')
		at++;
	return at;
}

static long long number(const char *json, const char *key, long long otherwise)
{
	const char *at = member(json, key);
	return at != NULL ? strtoll(at, NULL, 10) : otherwise;
}

/* Reads the numbers of an array ("[1,2,3]", nested brackets skipped) into values; returns how many. */
static int numbers(const char *at, long long *values, int max)
{
	int count = 0;
	char *end;
	if (at == NULL)
		return 0;
	while (*at == '[' || *at == ' ')
		at++;
	while (*at != '\0' && *at != ']' && count < max)
	{
		long long value = strtoll(at, &end, 10);
		if (end == at)
			break;
		if (values != NULL)
			values[count] = value;
		count++;
		at = end;
		while (*at == ',' || *at == ' ')
			at++;
	}
	return count;
}

static long long first_number(const char *arguments)
{
	long long value = 0;
	numbers(arguments, &value, 1);
	return value;
}

static long long wager(void)
{
	return game.bet_count > 0 ? game.bets[game.bet_index] * game.multiplier : 0;
}

static void raise_stake_changed(void)
{
	char values[64];
	snprintf(values, sizeof values, "{\"value\":%lld}", wager());
	raise_event("stakeChanged", values);
}

static void move_bet(long long index)
{
	if (index < game.min_bet)
		index = game.min_bet;
	if (index > game.max_bet)
		index = game.max_bet;
	if (index == game.bet_index)
		return;
	game.bet_index = (int)index;
	raise_stake_changed();
}

/* The string value of "key" in a JSON text (no escapes), copied into value; empty when absent. */
static void text(const char *json, const char *key, char *value, int size)
{
	const char *at = member(json, key);
	int length = 0;

	if (at != NULL && *at == '"')
	{
		at++;
		while (at[length] != '\0' && at[length] != '"' && length < size - 1)
			length++;
	}
	snprintf(value, size, "%.*s", length, length > 0 ? at : "");
}

/*
 * createGame and restartGame: the game is (re)made from the configuration and loads over the next
 * frames. Its recovery data lives in the recovery location, made if missing; the stand-in writes
 * none, so a session that asks to restore a round (wasBrokenRestore false) gets a recovery that
 * enters and fails, its data unreadable, before the game loads.
 */
static void load(const char *configuration)
{
	char recovery_location[512];
	const char *restore = member(configuration, "wasBrokenRestore");

	game.running = 1;
	game.paused = 0;
	game.waiting_for_jackpot = 0;
	game.balance = number(configuration, "balance", 0);
	game.token = number(configuration, "roundToken", 0);
	text(configuration, "sessionId", game.session_id, sizeof game.session_id);
	text(configuration, "recoveryLocation", recovery_location, sizeof recovery_location);
	if (recovery_location[0] != '\0')
		mkdir(recovery_location, 0755);
	game.bet_count = numbers(member(configuration, "availableBetLevels"), game.bets, MAX_BETS);
	game.min_bet = (int)number(configuration, "minBetLevel", 0);
	game.max_bet = (int)number(configuration, "maxBetLevel", game.bet_count - 1);
	if (game.max_bet >= game.bet_count)
		game.max_bet = game.bet_count - 1;
	game.bet_index = (int)number(configuration, "betLevelIndex", 0);
	game.multiplier = number(configuration, "betMultiplier", 1);
	game.jackpot_levels = numbers(member(configuration, "levels"), NULL, MAX_BETS);

	event_count = 0;
	if (restore != NULL && strncmp(restore, "false", 5) == 0)
	{
		raise_event("recoveryStatus", "{\"status\":1,\"data\":\"\",\"flags\":0}");
		raise_event("recoveryStatus", "{\"status\":-2,\"data\":\"\",\"flags\":0}");
	}
	raise_event("loading", "{\"percentage\":0.5}");
	raise_event("loading", "{\"percentage\":1.0}");
	raise_event("loaded", "{\"success\":true}");
	raise_stake_changed();
}

/* The round's end: its win is settled, then presented. */
static void end_round(void)
{
	char values[384];
	snprintf(values, sizeof values,
		"{\"wager\":%lld,\"win\":%lld,\"token\":%lld,\"session_id\":\"%s\",\"signature\":\"sig-%lld-%lld\"}",
		wager(), game.win, game.token, game.session_id, game.token, game.win);
	raise_event("roundEnded", values);
	raise_event("roundPresented", "{}");
	game.balance += game.win;
}

static void spin(void)
{
	char values[384];
	long long stake = wager();

	if (!game.running || game.waiting_for_jackpot)
		return;
	if (game.balance < stake)
	{
		snprintf(values, sizeof values, "{\"balance\":%lld,\"stake\":%lld}", game.balance, stake);
		raise_event("balanceInsufficient", values);
		return;
	}

	game.spins++;
	game.token++;
	game.balance -= stake;
	/* Every third spin pays one to five times the wager, the spin after it half the wager. */
	game.win = game.spins % 3 == 0 ? stake * (game.spins % 5 + 1) : game.spins % 3 == 1 ? stake / 2 : 0;
	snprintf(values, sizeof values,
		"{\"wager\":%lld,\"token\":%lld,\"session_id\":\"%s\",\"signature\":\"sig-%lld-%lld\"}",
		stake, game.token, game.session_id, game.token, stake);
	raise_event("roundStarted", values);

	if (game.jackpot_levels > 0 && game.spins % 10 == 0)
	{
		snprintf(values, sizeof values,
			"{\"level\":%lld,\"wager\":%lld,\"token\":%lld,\"session_id\":\"%s\",\"signature\":\"sig-%lld-%lld\"}",
			1 + (game.spins / 10 - 1) % game.jackpot_levels, stake, game.token, game.session_id, game.token, stake);
		raise_event("triggerJackpotWin", values);
		game.waiting_for_jackpot = 1;
		return;
	}
	end_round();
}

/* [winId, level, amount]: the jackpot the lobby granted is collected and the round ends. */
static void jackpot_win_available(const char *arguments)
{
	char values[384];
	long long win[3] = { 0, 0, 0 };

	if (!game.waiting_for_jackpot)
		return;
	numbers(arguments, win, 3);
	snprintf(values, sizeof values,
		"{\"winID\":%lld,\"token\":%lld,\"session_id\":\"%s\",\"signature\":\"sig-%lld-%lld\"}",
		win[0], game.token, game.session_id, game.token, win[2]);
	raise_event("collectJackpotWin", values);
	game.waiting_for_jackpot = 0;
	end_round();
}

const char *unityHandleCall(const char *name, const char *arguments)
{
	snprintf(reply, sizeof reply, "{\"r\":true}");
	if (strcmp(name, "createGame") == 0)
		game.spins = 0;
	if (strcmp(name, "createGame") == 0 || strcmp(name, "restartGame") == 0)
		load(arguments);
	else if (strcmp(name, "destroyGame") == 0)
	{
		game.running = 0;
		event_count = 0;
	}
	else if (strcmp(name, "getBetIndex") == 0)
		snprintf(reply, sizeof reply, "{\"r\":%d}", game.bet_index);
	else if (strcmp(name, "gdkVersion") == 0)
		snprintf(reply, sizeof reply, "{\"r\":\"1.0-stand-in\"}");
	else if (strcmp(name, "setBet") == 0)
		move_bet(first_number(arguments));
	else if (strcmp(name, "incrementBet") == 0)
		move_bet(game.bet_index + 1);
	else if (strcmp(name, "decrementBet") == 0)
		move_bet(game.bet_index - 1);
	else if (strcmp(name, "maxBet") == 0)
		move_bet(game.max_bet);
	else if (strcmp(name, "setBalance") == 0)
		game.balance = first_number(arguments);
	else if (strcmp(name, "setPaused") == 0)
		game.paused = strstr(arguments, "true") != NULL;
	else if (strcmp(name, "updateJackpotLevels") == 0)
		game.jackpot_levels = numbers(arguments, NULL, MAX_BETS);
	else if (strcmp(name, "spin") == 0)
		spin();
	else if (strcmp(name, "jackpotWinAvailable") == 0)
		jackpot_win_available(arguments);
	/* The sound, input, touch, recovery, autoplay and feature calls change nothing here. */
	return reply;
}

void unitySetEventCallbackFunction(EventCallback function)
{
	callback = function;
}

/* One frame of the engine: the oldest event goes out, unless the game is paused. */
static void on_render_event(int event_id)
{
	char name[32];
	char values[384];

	(void)event_id;
	if (callback == NULL || game.paused || event_count == 0)
		return;
	memcpy(name, events[first_event].name, sizeof name);
	memcpy(values, events[first_event].values, sizeof values);
	first_event = (first_event + 1) % MAX_EVENTS;
	event_count--;
	callback(name, values);
}

void (*GetRenderEventFunc(void))(int)
{
	return on_render_event;
}
