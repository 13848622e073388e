[Option]
ICBody = Ny7P345A
Client = Quaneno
