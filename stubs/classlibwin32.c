/*
 * Stand-in for ClassLibWin32.dll (also named ClasslibWin32.dll) on Linux, mapped in by
 * ClassLib.dll.config.
 * - Sqlite*: called by DatabaseSqlite; hands on to Debian's SQLite (libsqlite3).
 * - Ln*: called by RennedorLicence; a licence module that always refuses: nothing is ever
 *   accepted as a licence, stored, deleted or generated.
 */
#include <sqlite3.h>
#include "common.h"

/* ------------------------------------------------------------------ SQLite */

sqlite3 *SqliteOpen(const char *filename)
{
    sqlite3 *db = NULL;
    char *path = unix_path(filename);
    int rc = sqlite3_open(path, &db);
    free(path);
    if (rc != SQLITE_OK) {
        sqlite3_close(db);
        return NULL;
    }
    return db;
}

int SqliteClose(sqlite3 *db)
{
    return sqlite3_close_v2(db) == SQLITE_OK;
}

int SqliteExecute(sqlite3 *db, const char *sql)
{
    return sqlite3_exec(db, sql, NULL, NULL, NULL);
}

sqlite3_stmt *SqlitePrepare(sqlite3 *db, const char *sql)
{
    sqlite3_stmt *statement = NULL;
    sqlite3_prepare_v2(db, sql, -1, &statement, NULL);
    return statement;
}

void SqliteReset(sqlite3_stmt *statement)
{
    sqlite3_reset(statement);
}

void SqliteFinalize(sqlite3_stmt *statement)
{
    sqlite3_finalize(statement);
}

int SqliteStep(sqlite3_stmt *statement)
{
    return sqlite3_step(statement);
}

int SqliteColumnInt(sqlite3_stmt *statement, int index)
{
    return sqlite3_column_int(statement, index);
}

int64_t SqliteColumnInt64(sqlite3_stmt *statement, int index)
{
    return sqlite3_column_int64(statement, index);
}

double SqliteColumnDouble(sqlite3_stmt *statement, int index)
{
    return sqlite3_column_double(statement, index);
}

/* strdup'd: the caller's marshaller frees it. NULL for an SQL NULL. */
char *SqliteColumnText(sqlite3_stmt *statement, int index)
{
    const unsigned char *text = sqlite3_column_text(statement, index);
    return text ? strdup((const char *)text) : NULL;
}

void SqliteBindInt(sqlite3_stmt *statement, int index, int value)
{
    sqlite3_bind_int(statement, index, value);
}

void SqliteBindInt64(sqlite3_stmt *statement, int index, int64_t value)
{
    sqlite3_bind_int64(statement, index, value);
}

void SqliteBindDouble(sqlite3_stmt *statement, int index, double value)
{
    sqlite3_bind_double(statement, index, value);
}

void SqliteBindText(sqlite3_stmt *statement, int index, const char *value)
{
    sqlite3_bind_text(statement, index, value, -1, SQLITE_TRANSIENT);
}

/* Creates the table in dbOut as dbIn defines it. */
int SqliteCopySchema(sqlite3 *dbIn, sqlite3 *dbOut, const char *name)
{
    sqlite3_stmt *statement = NULL;
    int ok = 0;
    if (sqlite3_prepare_v2(dbIn, "SELECT sql FROM sqlite_master WHERE type = 'table' AND name = ?", -1,
                           &statement, NULL) != SQLITE_OK)
        return 0;
    sqlite3_bind_text(statement, 1, name, -1, SQLITE_TRANSIENT);
    if (sqlite3_step(statement) == SQLITE_ROW)
        ok = sqlite3_exec(dbOut, (const char *)sqlite3_column_text(statement, 0), NULL, NULL, NULL) == SQLITE_OK;
    sqlite3_finalize(statement);
    return ok;
}

/* Copies the rows of the table from dbIn into the same table of dbOut, values bound as
   parameters. */
int SqliteCopyData(sqlite3 *dbIn, sqlite3 *dbOut, const char *name)
{
    sqlite3_stmt *select = NULL, *insert = NULL;
    char *sql = sqlite3_mprintf("SELECT * FROM \"%w\"", name);
    int rc = sqlite3_prepare_v2(dbIn, sql, -1, &select, NULL);
    sqlite3_free(sql);
    if (rc != SQLITE_OK)
        return 0;

    int columns = sqlite3_column_count(select);
    sqlite3_str *text = sqlite3_str_new(dbOut);
    sqlite3_str_appendf(text, "INSERT INTO \"%w\" VALUES (", name);
    for (int i = 0; i < columns; i++)
        sqlite3_str_appendall(text, i ? ", ?" : "?");
    sqlite3_str_appendall(text, ")");
    sql = sqlite3_str_finish(text);
    rc = sqlite3_prepare_v2(dbOut, sql, -1, &insert, NULL);
    sqlite3_free(sql);

    int ok = rc == SQLITE_OK;
    sqlite3_exec(dbOut, "BEGIN", NULL, NULL, NULL);
    while (ok && sqlite3_step(select) == SQLITE_ROW) {
        for (int i = 0; i < columns; i++)
            sqlite3_bind_value(insert, i + 1, sqlite3_column_value(select, i));
        ok = sqlite3_step(insert) == SQLITE_DONE;
        sqlite3_reset(insert);
    }
    sqlite3_exec(dbOut, ok ? "COMMIT" : "ROLLBACK", NULL, NULL, NULL);
    sqlite3_finalize(insert);
    sqlite3_finalize(select);
    return ok;
}

/* ------------------------------------------------------------------ licence (always refuses) */

#define LICENSE_INVALID 8
#define LICENSE_NOTFOUND 16

short LnReadNumber(void *instance, short code, uint16_t *number, uint16_t *name)
{
    if (number)
        number[0] = 0;
    if (name)
        name[0] = 0;
    return LICENSE_NOTFOUND;
}

short LnCheckNumber(void *instance, short codeCheck, const uint16_t *numberCheck, short *code, int *serial,
                    short *day, short *month, short *year)
{
    *code = 0;
    *serial = 0;
    *day = *month = *year = 0;
    return LICENSE_INVALID;
}

short LnWriteNumber(void *instance, short code, const uint16_t *number, const uint16_t *name)
{
    return LICENSE_INVALID;
}

short LnDeleteNumber(void *instance, short code)
{
    return LICENSE_NOTFOUND;
}

short LnGenerateNumber(uint16_t *number, short code, int serial, short intern, short month, short year)
{
    if (number)
        number[0] = 0;
    return LICENSE_INVALID;
}
