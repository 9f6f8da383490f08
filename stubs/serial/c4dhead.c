/* Stand-in for a C4D serial head (the unit C4DSerialLib drives): reads the text commands of
 * 002's C4DCommands on stdin, one a line, and answers on stdout as the head does. It keeps the
 * unit's frequency and, per channel, excitation, head gain, offset, filter and range, and computes
 * each reading from them: a band-pass response over frequency, scaled by excitation and head gain,
 * less the offset, clipped to the range. "offset auto" moves the offset so the reading goes to zero.
 * Usage: c4dhead [version [channels]]   (defaults 21 and 1); head.sh runs it behind a pty. */
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAXCH 8
static int nch = 1;
static double version = 21, freq = 100;
static double excite[MAXCH], offset[MAXCH];
static char range[MAXCH][8];
static int headgain[MAXCH], filter[MAXCH];

static const char *onoff(int v) { return v ? "on" : "off"; }
static const char *filtername(int f) { return f == 0 ? "off" : f == 10 ? "10" : "1"; }

/* The cell signal before offset and range: a baseline plus a peak around 300 kHz. */
static double raw(int c)
{
	double f = freq / 300.0, q = 1.5;
	double h = freq > 0 ? 1.0 / sqrt(1 + q * q * (f - 1 / f) * (f - 1 / f)) : 0;
	return 0.05 * (c + 1) + 4.0 * excite[c] / 100.0 * h * (headgain[c] ? 1.0 : 0.1) / (c + 1);
}

static double reading(int c)
{
	double v = raw(c) - offset[c], r = atof(range[c]);
	return v > r ? r : v < -r ? -r : v;
}

static void put(const char *s) { printf("%s\r\n", s); }

/* One line of "get info" or "get hinfo": the label, then one value per channel. */
static void row(const char *label, char what)
{
	printf("%s", label);
	for (int c = 0; c < nch; c++) {
		switch (what) {
		case 'c': printf(" %d", c + 1); break;
		case 'h': printf(" %s", onoff(headgain[c])); break;
		case 'r': printf(" %s", range[c]); break;
		case 'f': printf(" %s", filtername(filter[c])); break;
		case 'o': printf(" %g", offset[c]); break;
		case 'e': printf(" %g", excite[c]); break;
		case 'v': printf(" %.4f", reading(c)); break;
		default: printf(" %s", what == 't' ? "Normal" : what == 's' ? "ok" : "off");
		}
	}
	put("");
}

/* One channel-level command: words after "set|get [channel n]". */
static void channel(int c, int set, char *name, char *arg)
{
	char val[64] = "";
	if (!strcmp(name, "excite")) {
		if (set) excite[c] = atof(arg);
		sprintf(val, "%g", excite[c]);
	} else if (!strcmp(name, "offset")) {
		if (set && !strcmp(arg, "auto")) {
			double o = raw(c);
			offset[c] = o > 2.5 ? 2.5 : o < -2.5 ? -2.5 : round(o * 1000) / 1000;
			sprintf(val, "%.6f", reading(c));
		} else {
			if (set) offset[c] = atof(arg);
			sprintf(val, "%g", offset[c]);
		}
	} else if (!strcmp(name, "headgain")) {
		if (set) headgain[c] = !strcmp(arg, "on");
		strcpy(val, onoff(headgain[c]));
	} else if (!strcmp(name, "range")) {
		if (set) snprintf(range[c], sizeof range[c], "%s", arg);
		strcpy(val, range[c]);
	} else if (!strcmp(name, "filter")) {
		if (set) filter[c] = !strcmp(arg, "off") ? 0 : atoi(arg);
		strcpy(val, filtername(filter[c]));
	} else {
		put("error unknown command");
		return;
	}
	printf("channel %d %s = %s\r\n", c + 1, name, val);
}

static void command(char *line)
{
	char *w[6] = {0};
	int n = 0, c;
	for (char *t = strtok(line, " "); t && n < 6; t = strtok(NULL, " "))
		w[n++] = t;
	if (n == 0 || !strcmp(w[0], "prompt"))
		return;
	if (!strcmp(w[0], "version")) {
		printf("Version ER825 %g\r\n", version);
	} else if (!strcmp(w[0], "r")) {
		for (c = 0; c < nch; c++) printf(c ? " %.6f" : "%.6f", reading(c));
		put("");
	} else if (!strcmp(w[0], "_hidump") && n > 1) {
		c = atoi(w[1]) - 1;
		if (c < 0 || c >= nch) put("error no such channel");
		else printf("hidump channel %d\r\ntype Normal\r\nheadgain %s\r\nexcite %g\r\nfrequency %g\r\noffset %g\r\nrange %s\r\n",
			    c + 1, onoff(headgain[c]), excite[c], freq, offset[c], range[c]);
	} else if ((!strcmp(w[0], "get") || !strcmp(w[0], "set")) && n > 1) {
		int set = w[0][0] == 's';
		if (!strcmp(w[1], "info")) {
			put("info");
			printf("frequency %g\r\n", freq);
			put("overload no");
			const char *labels[] = {"channel", "headgain", "range", "filter", "offset", "excite", "reading", "status"};
			for (int k = 0; k < 8; k++)
				row(labels[k], "chrfoevs"[k]);
		} else if (!strcmp(w[1], "hinfo")) {
			put("hinfo");
			row("channel", 'c');
			row("type", 't');
			row("sysgain", 'g');
			row("headgain", 'h');
		} else if (!strcmp(w[1], "frequency")) {
			if (set && n > 2) freq = atof(w[2]);
			printf("frequency = %g\r\n", freq);
		} else if (!strcmp(w[1], "channel") && n > 3) {
			c = atoi(w[2]) - 1;
			if (c < 0 || c >= nch) put("error no such channel");
			else channel(c, set, w[3], n > 4 ? w[4] : "");
		} else {
			channel(0, set, w[1], n > 2 ? w[2] : "");
		}
	} else {
		put("error unknown command");
	}
	fflush(stdout);
}

int main(int argc, char **argv)
{
	char line[256];
	int n = 0, ch;
	if (argc > 1) version = atof(argv[1]);
	if (argc > 2) nch = atoi(argv[2]);
	if (nch < 1 || nch > MAXCH) nch = 1;
	for (int c = 0; c < MAXCH; c++) { strcpy(range[c], "5.0"); filter[c] = 1; }
	while ((ch = getchar()) != EOF) {
		if (ch == 0x1B) n = 0;               /* ESC clears the input */
		else if (ch == '\n' || ch == '\r') {
			line[n] = 0;
			n = 0;
			command(line);
		} else if (n < (int)sizeof line - 1)
			line[n++] = (char)ch;
	}
	return 0;
}
