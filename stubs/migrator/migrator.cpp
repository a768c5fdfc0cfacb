// STAND-IN for the native migrator engine (libmigrator). The real engine, and the Exchange
// server, the Belnerix server, MAPI and the PST files behind it, can't be had here. This plain
// replacement exports what migratorPINVOKE declares and computes every answer from its inputs:
// settings in config.cfg, connections checked by their settings, couples from a CSV file or a
// folder, and a migration run in its own thread that reports through the caller, writes the log,
// one <user>.pst file for a PST destination, and an HTML report. No mail is moved.
#include <algorithm>
#include <atomic>
#include <cstdio>
#include <filesystem>
#include <fstream>
#include <map>
#include <mutex>
#include <string>
#include <thread>
#include <vector>

#define SWIGEXPORT extern "C" __attribute__((visibility("default")))

namespace fs = std::filesystem;

enum : unsigned int {
  MAPI_E_CALL_FAILED = 0x80004005,
  MAPI_E_BUSY = 0x8004010B,
  MAPI_E_NOT_FOUND = 0x8004010F,
  MAPI_E_LOGON_FAILED = 0x80040111,
  MAPI_E_NETWORK_ERROR = 0x80040115,
  MAPI_E_INVALID_PARAMETER = 0x80070057
};

// The managed side registers these: pending exceptions and strings handed back to it.
typedef void (*ExceptionCallback)(const char *);
typedef void (*ExceptionArgumentCallback)(const char *, const char *);
typedef char *(*StringCallback)(const char *);
static ExceptionCallback applicationException = 0;
static ExceptionArgumentCallback argumentNullException = 0;
static StringCallback createString = 0;

SWIGEXPORT void SWIGRegisterExceptionCallbacks_migrator(ExceptionCallback application, ExceptionArgumentCallback argumentNull) {
  applicationException = application;
  argumentNullException = argumentNull;
}

SWIGEXPORT void SWIGRegisterStringCallback_migrator(StringCallback callback) {
  createString = callback;
}

// True, with an ArgumentNullException pending, when any of the strings is null.
static bool nullString(const char *a, const char *b = "", const char *c = "") {
  if (a && b && c) return false;
  argumentNullException("null string", 0);
  return true;
}

class ECMigratorCallback {
public:
  virtual ~ECMigratorCallback() {}
  virtual void progress(int, int, const char *, const char *) {}
  virtual void logging(const char *) {}
  virtual void folderMigrationProgress(int, int, const char *) {}
  virtual void messageMigrationProgress(int, int, const char *) {}
  virtual void migrationFinnished(const char *) {}
};

// Forwards each method to the managed override when one was connected.
class SwigDirector_ECMigratorCallback : public ECMigratorCallback {
public:
  typedef void (*Callback0)(int, int, const char *, const char *);
  typedef void (*Callback1)(const char *);
  typedef void (*Callback2)(int, int, const char *);
  Callback0 cb0 = 0;
  Callback1 cb1 = 0;
  Callback2 cb2 = 0;
  Callback2 cb3 = 0;
  Callback1 cb4 = 0;

  void progress(int current, int count, const char *store, const char *user) override {
    if (cb0) cb0(current, count, store, user); else ECMigratorCallback::progress(current, count, store, user);
  }
  void logging(const char *buffer) override {
    if (cb1) cb1(buffer); else ECMigratorCallback::logging(buffer);
  }
  void folderMigrationProgress(int count, int current, const char *name) override {
    if (cb2) cb2(count, current, name); else ECMigratorCallback::folderMigrationProgress(count, current, name);
  }
  void messageMigrationProgress(int count, int current, const char *name) override {
    if (cb3) cb3(count, current, name); else ECMigratorCallback::messageMigrationProgress(count, current, name);
  }
  void migrationFinnished(const char *message) override {
    if (cb4) cb4(message); else ECMigratorCallback::migrationFinnished(message);
  }
};

// Holds one callback, which the UI thread may replace while a run calls it: no lock is held
// during a call, since the callback may wait on that UI thread.
class ECMigratorCaller {
  std::atomic<ECMigratorCallback *> callback{nullptr};
public:
  void setCallback(ECMigratorCallback *cb) { callback = cb; }
  void resetCallback() { callback = nullptr; }
  ECMigratorCallback *GetCallback() { return callback; }
  void callProgress(int current, int count, const char *store, const char *user) {
    if (ECMigratorCallback *cb = callback) cb->progress(current, count, store, user);
  }
  void callLogging(const char *buffer) {
    if (ECMigratorCallback *cb = callback) cb->logging(buffer);
  }
  void callFolderMigrationProgress(int count, int current, const char *name) {
    if (ECMigratorCallback *cb = callback) cb->folderMigrationProgress(count, current, name);
  }
  void callMessageMigrationProgress(int count, int current, const char *name) {
    if (ECMigratorCallback *cb = callback) cb->messageMigrationProgress(count, current, name);
  }
  void callMigrationFinnished(const char *message) {
    if (ECMigratorCallback *cb = callback) cb->migrationFinnished(message);
  }
};

typedef void (*ProgressFunction)(int, int, const char *, const char *, void *);
typedef void (*LogFunction)(unsigned int, const char *, void *);
typedef void (*SyncerProgressFunction)(double, unsigned long, void *, int, int);

static std::string trim(const std::string &s) {
  size_t first = s.find_first_not_of(" \t\r\n");
  return first == std::string::npos ? "" : s.substr(first, s.find_last_not_of(" \t\r\n") - first + 1);
}

static std::string html(const std::string &s) {
  std::string out;
  for (char c : s) out += c == '<' ? "&lt;" : c == '>' ? "&gt;" : c == '&' ? "&amp;" : std::string(1, c);
  return out;
}

struct Couple { std::string source, destination; };

class ECIMigratorInterface {
  std::map<std::string, std::string> settings;
  std::vector<Couple> couples;
  std::string dateFilter, logPath, reportPath;
  ProgressFunction progressFunction = 0;
  void *progressContext = 0;
  LogFunction logFunction = 0;
  void *logContext = 0;
  SyncerProgressFunction syncerFunction = 0;
  void *syncerContext = 0;
  ECMigratorCaller *caller = 0;
  std::thread runner;
  std::atomic<bool> running{false}, stopRequested{false};

  std::string get(const std::string &name) {
    auto it = settings.find(name);
    return it == settings.end() ? "" : it->second;
  }

  // An empty folder setting means the working directory.
  static std::string folder(const std::string &path) { return path.empty() ? "." : path; }

  // The settings of a source or destination are named "<type>_<role>_...".
  static std::string keys(const std::string &type, const std::string &role) {
    return (type == "Exchange" ? "exchange_" : type == "PST" ? "pst_" : "belnerix_") + role + "_";
  }

  // Checks the settings of the source or destination by its type.
  int connect(const std::string &role, const std::string &type) {
    std::string prefix = keys(type, role);
    if (type == "Exchange" || type == "Belnerix") {
      if (type == "Exchange" && !get(prefix + "profile").empty()) return 0;
      if (get(prefix + "host").empty()) return MAPI_E_NETWORK_ERROR;
      if (get(prefix + "admin_user").empty() || get(prefix + "admin_password").empty()) return MAPI_E_LOGON_FAILED;
      return 0;
    }
    if (type == "PST") return fs::is_directory(folder(get(prefix + "path"))) ? 0 : (int)MAPI_E_NOT_FOUND;
    return MAPI_E_INVALID_PARAMETER;
  }

  struct Run {
    ECMigratorCaller *caller;
    std::vector<Couple> couples;
    std::string pstFolder, dateFilter, logPath, reportPath;
    ProgressFunction progressFunction;
    void *progressContext;
    LogFunction logFunction;
    void *logContext;
  };

  void log(const Run &run, const std::string &line) {
    if (run.caller) run.caller->callLogging(line.c_str());
    if (!run.logPath.empty()) std::ofstream(run.logPath, std::ios::app) << line << "\n";
    if (run.logFunction) run.logFunction(0, line.c_str(), run.logContext);
  }

  void migrate(Run run) {
    int count = (int)run.couples.size(), migrated = 0;
    for (; migrated < count && !stopRequested; ++migrated) {
      const char *store = run.couples[migrated].source.c_str(), *user = run.couples[migrated].destination.c_str();
      if (run.progressFunction) run.progressFunction(migrated + 1, count, store, user, run.progressContext);
      if (run.caller) {
        run.caller->callProgress(migrated + 1, count, store, user);
        run.caller->callFolderMigrationProgress(1, 1, "Inbox");
        run.caller->callMessageMigrationProgress(1, 1, store);
      }
      if (!run.pstFolder.empty()) std::ofstream(run.pstFolder + "/" + user + ".pst") << "Mailbox of " << store << "\n";
      log(run, std::string("Migrated mailbox ") + store + " to " + user);
    }
    if (!run.reportPath.empty()) {
      std::ofstream out(run.reportPath);
      out << "<html><head><title>Migration report</title></head><body>\n<h1>Migration report</h1>\n";
      if (!run.dateFilter.empty()) out << "<p>Date filter: items from " << run.dateFilter << " on</p>\n";
      out << "<table border=\"1\">\n<tr><th>Source</th><th>Destination</th><th>Migrated</th></tr>\n";
      for (int i = 0; i < count; ++i)
        out << "<tr><td>" << html(run.couples[i].source) << "</td><td>" << html(run.couples[i].destination)
            << "</td><td>" << (i < migrated ? "yes" : "no") << "</td></tr>\n";
      out << "</table>\n</body></html>\n";
    }
    std::string message;
    if (migrated < count) {
      message = "Migration stopped, " + std::to_string(count - migrated) + " of " + std::to_string(count) + " mailboxes not migrated";
      log(run, message);
    } else if (run.caller) {
      run.caller->callProgress(count + 1, count, "", "");
    }
    if (run.caller) run.caller->callMigrationFinnished(message.c_str());
    running = false;
  }

public:
  ECIMigratorInterface() { initialize(); }

  virtual ~ECIMigratorInterface() {
    stopRequested = true;
    if (runner.joinable()) {
      if (runner.get_id() == std::this_thread::get_id()) runner.detach(); else runner.join();
    }
  }

  // Reads config.cfg, lines "name = value", from the working directory when there is one.
  int initialize() {
    std::ifstream in("config.cfg");
    std::string line;
    while (std::getline(in, line)) {
      size_t eq = line.find('=');
      if (eq != std::string::npos) settings[trim(line.substr(0, eq))] = trim(line.substr(eq + 1));
    }
    return 0;
  }

  int initDataSource() { return connect("source", get("datasource_type")); }

  int initDataDestination() { return connect("destination", get("destination_type")); }

  int initDataMigratorCouple() {
    std::string type = get("coupling_type");
    std::vector<Couple> found;
    if (type == "CSV") {
      std::ifstream in(get("coupling_csv_file_path"));
      if (!in) return MAPI_E_NOT_FOUND;
      std::string delimiter = get("coupling_csv_delimeter"), line;
      if (delimiter.empty()) delimiter = ",";
      while (std::getline(in, line)) {
        if (trim(line).empty()) continue;
        size_t at = line.find(delimiter);
        if (at == std::string::npos) return MAPI_E_INVALID_PARAMETER;
        Couple couple{trim(line.substr(0, at)), trim(line.substr(at + delimiter.size()))};
        if (couple.source.empty() || couple.destination.empty()) return MAPI_E_INVALID_PARAMETER;
        found.push_back(couple);
      }
    } else if (type == "PST" || type == "Exchange") {
      std::string source = get("datasource_type"), prefix = keys(source, "source");
      if (source == "PST") {
        std::error_code error;
        for (const auto &entry : fs::directory_iterator(folder(get(prefix + "path")), error))
          if (entry.is_regular_file() && entry.path().extension() == ".pst")
            found.push_back({entry.path().stem().string(), entry.path().stem().string()});
        std::sort(found.begin(), found.end(), [](const Couple &a, const Couple &b) { return a.source < b.source; });
      } else {
        std::string name = get(prefix + "profile");
        if (name.empty()) name = get(prefix + "admin_user");
        if (!name.empty()) found.push_back({name, name});
      }
    } else {
      return MAPI_E_INVALID_PARAMETER;
    }
    if (found.empty()) return MAPI_E_NOT_FOUND;
    couples = found;
    return 0;
  }

  // Returns at once; the run goes on in its own thread.
  int startMigration(ECMigratorCaller *runCaller) {
    if (couples.empty()) return MAPI_E_NOT_FOUND;
    bool idle = false;
    if (!running.compare_exchange_strong(idle, true)) return MAPI_E_BUSY;
    if (runner.joinable()) runner.join();
    stopRequested = false;
    Run run{runCaller, couples, get("destination_type") == "PST" ? folder(get("pst_destination_path")) : "",
            dateFilter, logPath, reportPath, progressFunction, progressContext, logFunction, logContext};
    runner = std::thread(&ECIMigratorInterface::migrate, this, run);
    return 0;
  }

  int startMigration() { return startMigration(caller); }

  // Only asks the run to stop before its next mailbox; never waits for it.
  int stopMigration(bool) {
    stopRequested = true;
    return 0;
  }

  int changeConfigurationSetting(const char *name, const char *value, bool saveToFile) {
    if (!name || !value) return MAPI_E_INVALID_PARAMETER;
    settings[name] = value;
    return saveToFile ? writeConfigurationSettingsToFile() : 0;
  }

  int writeConfigurationSettingsToFile() {
    std::ofstream out("config.cfg", std::ios::trunc);
    for (const auto &setting : settings) out << setting.first << " = " << setting.second << "\n";
    return out ? 0 : (int)MAPI_E_CALL_FAILED;
  }

  std::string getConfigurationSetting(const char *name) { return name ? get(name) : ""; }

  // "" clears the filter, a yyyy-MM-dd date sets it.
  int setDateTimeFilter(const char *value) {
    if (!value) return MAPI_E_INVALID_PARAMETER;
    std::string date(value);
    if (date.empty()) {
      dateFilter.clear();
      return 0;
    }
    int year, month, day;
    char rest;
    if (date.size() != 10 || date[4] != '-' || date[7] != '-' ||
        std::sscanf(value, "%4d-%2d-%2d%c", &year, &month, &day, &rest) != 3 ||
        date.find_first_not_of("0123456789-") != std::string::npos || month < 1 || month > 12 || day < 1 || day > 31)
      return MAPI_E_INVALID_PARAMETER;
    dateFilter = date;
    return 0;
  }

  void setProgressCallBack(ProgressFunction function, void *context) { progressFunction = function; progressContext = context; }
  void setLogCallBack(LogFunction function, void *context) { logFunction = function; logContext = context; }
  void setSyncerProgressCallBack(SyncerProgressFunction function, void *context) { syncerFunction = function; syncerContext = context; }

  // An empty file name logs to no file; a file that can't be opened is an engine error.
  void setLogFile(const std::string &dir, const std::string &file) {
    std::string path = file.empty() ? "" : dir.empty() ? file : dir + "/" + file;
    if (!path.empty() && !std::ofstream(path, std::ios::app)) {
      applicationException(("Cannot open the log file " + path).c_str());
      return;
    }
    logPath = path;
  }

  void SetHTMLReportFileName(const std::string &name) { reportPath = name; }

  void setCaller(ECMigratorCaller *runCaller) { caller = runCaller; }
};

class ECMigrator : public ECIMigratorInterface {};

SWIGEXPORT void delete_ECIMigratorInterface(ECIMigratorInterface *self) { delete self; }

// The one engine that the library owns and never deletes.
SWIGEXPORT ECIMigratorInterface *ECIMigratorInterface_CreateMigrator() {
  static ECMigrator *engine = new ECMigrator();
  return engine;
}

SWIGEXPORT int ECIMigratorInterface_initialize(ECIMigratorInterface *self) { return self->initialize(); }
SWIGEXPORT int ECIMigratorInterface_initDataSource(ECIMigratorInterface *self) { return self->initDataSource(); }
SWIGEXPORT int ECIMigratorInterface_initDataDestination(ECIMigratorInterface *self) { return self->initDataDestination(); }
SWIGEXPORT int ECIMigratorInterface_initDataMigratorCouple(ECIMigratorInterface *self) { return self->initDataMigratorCouple(); }
SWIGEXPORT int ECIMigratorInterface_startMigration__SWIG_0(ECIMigratorInterface *self) { return self->startMigration(); }

SWIGEXPORT int ECIMigratorInterface_startMigration__SWIG_1(ECIMigratorInterface *self, ECMigratorCaller *caller) {
  return self->startMigration(caller);
}

SWIGEXPORT int ECIMigratorInterface_stopMigration(ECIMigratorInterface *self, unsigned int force) {
  return self->stopMigration(force != 0);
}

SWIGEXPORT int ECIMigratorInterface_changeConfigurationSetting__SWIG_0(ECIMigratorInterface *self, const char *name, const char *value, unsigned int save) {
  return self->changeConfigurationSetting(name, value, save != 0);
}

SWIGEXPORT int ECIMigratorInterface_changeConfigurationSetting__SWIG_1(ECIMigratorInterface *self, const char *name, const char *value) {
  return self->changeConfigurationSetting(name, value, false);
}

SWIGEXPORT int ECIMigratorInterface_writeConfigurationSettingsToFile(ECIMigratorInterface *self) {
  return self->writeConfigurationSettingsToFile();
}

// The managed side makes its own copy of the string and frees the one made here.
SWIGEXPORT char *ECIMigratorInterface_getConfigurationSetting(ECIMigratorInterface *self, const char *name) {
  return createString(self->getConfigurationSetting(name).c_str());
}

SWIGEXPORT int ECIMigratorInterface_setDateTimeFilter(ECIMigratorInterface *self, const char *value) {
  return self->setDateTimeFilter(value);
}

SWIGEXPORT void ECIMigratorInterface_setProgressCallBack(ECIMigratorInterface *self, ProgressFunction function, void *context) {
  self->setProgressCallBack(function, context);
}

SWIGEXPORT void ECIMigratorInterface_setLogCallBack(ECIMigratorInterface *self, LogFunction function, void *context) {
  self->setLogCallBack(function, context);
}

SWIGEXPORT void ECIMigratorInterface_setSyncerProgressCallBack(ECIMigratorInterface *self, SyncerProgressFunction function, void *context) {
  self->setSyncerProgressCallBack(function, context);
}

SWIGEXPORT void ECIMigratorInterface_setLogFile(ECIMigratorInterface *self, const char *dir, const char *file) {
  if (!nullString(dir, file)) self->setLogFile(dir, file);
}

SWIGEXPORT void ECIMigratorInterface_SetHTMLReportFileName(ECIMigratorInterface *self, const char *name) {
  if (!nullString(name)) self->SetHTMLReportFileName(name);
}

SWIGEXPORT void ECIMigratorInterface_setCaller(ECIMigratorInterface *self, ECMigratorCaller *caller) { self->setCaller(caller); }

SWIGEXPORT ECMigrator *new_ECMigrator() { return new ECMigrator(); }
SWIGEXPORT void delete_ECMigrator(ECMigrator *self) { delete self; }
SWIGEXPORT ECIMigratorInterface *ECMigratorUpcast(ECMigrator *self) { return self; }

SWIGEXPORT ECMigratorCallback *new_ECMigratorCallback() { return new SwigDirector_ECMigratorCallback(); }
SWIGEXPORT void delete_ECMigratorCallback(ECMigratorCallback *self) { delete self; }

SWIGEXPORT void ECMigratorCallback_director_connect(ECMigratorCallback *self, SwigDirector_ECMigratorCallback::Callback0 cb0,
    SwigDirector_ECMigratorCallback::Callback1 cb1, SwigDirector_ECMigratorCallback::Callback2 cb2,
    SwigDirector_ECMigratorCallback::Callback2 cb3, SwigDirector_ECMigratorCallback::Callback1 cb4) {
  if (SwigDirector_ECMigratorCallback *director = dynamic_cast<SwigDirector_ECMigratorCallback *>(self)) {
    director->cb0 = cb0;
    director->cb1 = cb1;
    director->cb2 = cb2;
    director->cb3 = cb3;
    director->cb4 = cb4;
  }
}

// The plain entries dispatch to the managed override; the explicit ones run the base method.
SWIGEXPORT void ECMigratorCallback_progress(ECMigratorCallback *self, int current, int count, const char *store, const char *user) {
  if (!nullString(store, user)) self->progress(current, count, store, user);
}

SWIGEXPORT void ECMigratorCallback_progressSwigExplicitECMigratorCallback(ECMigratorCallback *self, int current, int count, const char *store, const char *user) {
  if (!nullString(store, user)) self->ECMigratorCallback::progress(current, count, store, user);
}

SWIGEXPORT void ECMigratorCallback_logging(ECMigratorCallback *self, const char *buffer) {
  if (!nullString(buffer)) self->logging(buffer);
}

SWIGEXPORT void ECMigratorCallback_loggingSwigExplicitECMigratorCallback(ECMigratorCallback *self, const char *buffer) {
  if (!nullString(buffer)) self->ECMigratorCallback::logging(buffer);
}

SWIGEXPORT void ECMigratorCallback_folderMigrationProgress(ECMigratorCallback *self, int count, int current, const char *name) {
  if (!nullString(name)) self->folderMigrationProgress(count, current, name);
}

SWIGEXPORT void ECMigratorCallback_folderMigrationProgressSwigExplicitECMigratorCallback(ECMigratorCallback *self, int count, int current, const char *name) {
  if (!nullString(name)) self->ECMigratorCallback::folderMigrationProgress(count, current, name);
}

SWIGEXPORT void ECMigratorCallback_messageMigrationProgress(ECMigratorCallback *self, int count, int current, const char *name) {
  if (!nullString(name)) self->messageMigrationProgress(count, current, name);
}

SWIGEXPORT void ECMigratorCallback_messageMigrationProgressSwigExplicitECMigratorCallback(ECMigratorCallback *self, int count, int current, const char *name) {
  if (!nullString(name)) self->ECMigratorCallback::messageMigrationProgress(count, current, name);
}

SWIGEXPORT void ECMigratorCallback_migrationFinnished(ECMigratorCallback *self, const char *message) {
  if (!nullString(message)) self->migrationFinnished(message);
}

SWIGEXPORT void ECMigratorCallback_migrationFinnishedSwigExplicitECMigratorCallback(ECMigratorCallback *self, const char *message) {
  if (!nullString(message)) self->ECMigratorCallback::migrationFinnished(message);
}

SWIGEXPORT ECMigratorCaller *new_ECMigratorCaller() { return new ECMigratorCaller(); }
SWIGEXPORT void delete_ECMigratorCaller(ECMigratorCaller *self) { delete self; }

// The caller never owns its callback (the managed object does), so del drops it like reset.
SWIGEXPORT void ECMigratorCaller_delCallback(ECMigratorCaller *self) { self->resetCallback(); }
SWIGEXPORT void ECMigratorCaller_setCallback(ECMigratorCaller *self, ECMigratorCallback *cb) { self->setCallback(cb); }
SWIGEXPORT void ECMigratorCaller_resetCallback(ECMigratorCaller *self) { self->resetCallback(); }
SWIGEXPORT ECMigratorCallback *ECMigratorCaller_GetCallback(ECMigratorCaller *self) { return self->GetCallback(); }

SWIGEXPORT void ECMigratorCaller_callProgress(ECMigratorCaller *self, int current, int count, const char *store, const char *user) {
  if (!nullString(store, user)) self->callProgress(current, count, store, user);
}

SWIGEXPORT void ECMigratorCaller_callLogging(ECMigratorCaller *self, const char *buffer) {
  if (!nullString(buffer)) self->callLogging(buffer);
}

SWIGEXPORT void ECMigratorCaller_callFolderMigrationProgress(ECMigratorCaller *self, int count, int current, const char *name) {
  if (!nullString(name)) self->callFolderMigrationProgress(count, current, name);
}

SWIGEXPORT void ECMigratorCaller_callMessageMigrationProgress(ECMigratorCaller *self, int count, int current, const char *name) {
  if (!nullString(name)) self->callMessageMigrationProgress(count, current, name);
}

SWIGEXPORT void ECMigratorCaller_callMigrationFinnished(ECMigratorCaller *self, const char *message) {
  if (!nullString(message)) self->callMigrationFinnished(message);
}
